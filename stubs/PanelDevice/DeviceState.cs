// Stand-in for the alarm panel device: the in-memory areas, zones, outputs and alerts it answers from.
using System.Collections.Generic;
using TORDABEX.SPC.Common.Entities;

namespace PanelDeviceStub
{
    public class DeviceArea
    {
        public int Id;
        public string Name = "";
        public AreaStatus Mode = AreaStatus.Area_Unset;
        public bool PartSetAEnabled = true, PartSetBEnabled = true;
        /// <summary>The area refuses to unset (reported as NOT_READY_UNSET and reason Interlocked).</summary>
        public bool UnsetLocked;
        /// <summary>Further reasons (SPCReasons numbers) that keep the area from setting.</summary>
        public List<int> ExtraReasons = new List<int>();
    }

    public class DeviceZone
    {
        public int Id;
        public string Name = "";
        public int AreaId;
        /// <summary>What the detector reports; inhibit and isolate are kept apart and reported over it.</summary>
        public ZoneStatusAsGetStatusCommand Status = ZoneStatusAsGetStatusCommand.Zone_OK;
        public int ProcState;
        public bool Inhibited, Isolated;
        public bool InhibitAllowed = true, IsolateAllowed = true, RestoreAllowed = true;

        public ZoneStatusAsGetStatusCommand Reported
        {
            get { return Isolated ? ZoneStatusAsGetStatusCommand.Zone_Isolate : Inhibited ? ZoneStatusAsGetStatusCommand.Zone_Inhibit : Status; }
        }
    }

    public class DeviceOutput
    {
        public int Id;
        public string Name = "";
        public int State;
    }

    /// <summary>An alert present in the list is active; restore and clear-all remove it.</summary>
    public class DeviceAlert
    {
        public int Id;
        public AlertGroupType GroupType = AlertGroupType.System;
        public int GroupId;
        public string Name = "";
        public bool Inhibited, Isolated;
    }
}
