/*
 * Runs one alarm panel over FlexC connections. It listens on every IPv4 interface that is up,
 * adopts whichever connection the panel opens, and sends it FleXML commands built from panel,
 * area, zone, output and alert enums. Replies arrive on the XML callback, which rebuilds the
 * cached item dictionaries and sets one of three AutoResetEvents. A blocked requester (GetConfig,
 * GetArmForced, ActArea or GetAlerts) waits up to 3 s on that event. Panel events, connect and
 * disconnect events and configuration errors go into one queue, drained by the sender passed to
 * Start, and eventsARE is signalled after each. Start must run first, and no command can be built
 * until the panel has connected and set _connection.
 */
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Commands;
using TORDABEX.SPC.Common.Communications;
using TORDABEX.SPC.Common.Config;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC;
using TORDABEX.SPC.FleXML;
using static TORDABEX.SPC.FleXML.Commands;
using TORDABEX.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Linq;
using System.Timers;

namespace TORDABEX.SPC
{
    public class Panel
    {
        /// <summary>
        /// One-shot 60 s watchdog. Each ConnectionConfirmed restarts it through ResetTimer, and
        /// when it runs out the Elapsed handler treats the link as closed. It is created disabled
        /// and is only hooked to its handler in Start, where AutoReset is turned off.
        /// </summary>
        public System.Timers.Timer _timerConnection;
        public SPCPanel panelInfo;
        /// <summary>
        /// Area status cache keyed by area ID. Each successful REPLY_GET_AREA_STATUS replaces
        /// entries one by one and prunes IDs the reply no longer lists. GetConfig copies it into
        /// the PanelConfiguration, and ArmAll and DisarmAll read each entry's MODE property to pick
        /// targets.
        /// </summary>
        public ConcurrentDictionary<int, ISPCItemData> _areas;
        /// <summary>
        /// Zone status cache keyed by zone ID, refreshed by REPLY_GET_ZONE_STATUS with the same
        /// replace-and-prune scheme as the area cache.
        /// </summary>
        public ConcurrentDictionary<int, ISPCItemData> _zones;
        /// <summary>
        /// Output cache keyed by item ID. Entries from each REPLY_GET_MG_STATUS are stored, but
        /// entries missing by MG_ID are pruned only when the reply's RESULT is OK.
        /// </summary>
        public ConcurrentDictionary<int, ISPCItemData> _outputs;
        /// <summary>
        /// Alert cache keyed by SPCAlert.UniqueID. It is cleared and refilled on each
        /// REPLY_GET_ALERT_STATUS, so an alert absent from the latest reply is dropped.
        /// ActAreaForced reads it to choose which alerts to inhibit.
        /// </summary>
        public ConcurrentDictionary<string, SPCAlert> _alerts;
        /// <summary>
        /// Area entries from REPLY_GET_AREA_CHANGE_MODE_STATUS whose REASON_* properties list what
        /// blocks arming. ActPanelForced iterates its keys and ActAreaForced reads the reasons.
        /// Entries are only added or replaced here, never pruned, so an area listed once stays in
        /// the map.
        /// </summary>
        public ConcurrentDictionary<int, ISPCItemData> _areasForced;
        /// <summary>
        /// Area of the most recent ActArea call. The OK branch of the REPLY_AREA_CHANGE_MODE
        /// handler also overwrites it with each AREA_ID in the reply, so after an OK reply it holds
        /// the last listed area.
        /// </summary>
        public SPCArea areaInfo;
        /// <summary>
        /// Set by ActZone before sending, even when no message is built. The REPLY_ZONE_CONTROL
        /// handler files the reply's RESULT under this zone's ID.
        /// </summary>
        public SPCZone zoneInfo;
        /// <summary>
        /// Holds the last RESULT code per area from REPLY_AREA_CHANGE_MODE replies, where 0 means no error.
        /// ActPanel reports this map after each arm.
        /// </summary>
        public ConcurrentDictionary<int, int> _areasErrorCommands = new ConcurrentDictionary<int, int>();
        /// <summary>
        /// Last RESULT per zone from REPLY_ZONE_CONTROL replies. It is written through the indexer,
        /// so a later reply for the same zone replaces an earlier one.
        /// </summary>
        public ConcurrentDictionary<int, int> _zoneErrorCommands = new ConcurrentDictionary<int, int>();
        /// <summary>
        /// False until the first GetConfig in which areas, zones and outputs all succeed. Once
        /// true, GetConfig reports status-only updates and ConnectionConfirmed raises
        /// UpdateConfiguration instead of ConnectionEstablished. Nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool IsConfigured { get; set; }
        /// <summary>
        /// Link state used to decide the connect and disconnect events. ConnectionConfirmed queues
        /// Panel_Connected only on a false-to-true change, and the close handler queues
        /// Panel_Disconnected only on true-to-false, so repeated confirmations or closes give one
        /// event each.
        /// </summary>
        public bool Connected { get; set; }
        /// <summary>
        /// Last RESULT of the area, zone and MG status replies. Area and zone codes are recorded
        /// only when a reply lists no items, while the MG code is recorded on every reply.
        /// GetConfig reads the area code, else the zone code, when it reports a configuration
        /// error.
        /// </summary>
        public ConcurrentDictionary<SPCFleXMLMethods, SPCReplyErrors> _lastErrorByCommand = new ConcurrentDictionary<SPCFleXMLMethods, SPCReplyErrors>();
        
        /// <summary>
        /// Constructor arguments packed as SPCSettings, with Volumetric as default detector type.
        /// The class itself reads the separate properties rather than this object.
        /// </summary>
        private SPCSettings settings;
        /// <summary>
        /// Shared by all three GetConfig(type) requests. The area, zone and MG reply handlers each
        /// set it, and because it is an AutoResetEvent one Set releases one waiter. The stages must
        /// therefore run one after another.
        /// </summary>
        private AutoResetEvent configARE;
        /// <summary>
        /// Set only by the REPLY_GET_AREA_CHANGE_MODE_STATUS handler, never by
        /// REPLY_AREA_CHANGE_MODE, so ActArea waits on the status reply rather than the mode-change
        /// reply.
        /// </summary>
        private AutoResetEvent configAreaArmedARE;
        /// <summary>
        /// Text dump of the last alert status reply: one line per alert element, with each
        /// attribute written as name=value followed by " ; ". It is replaced on every
        /// REPLY_GET_ALERT_STATUS.
        /// </summary>
        public string XMLAlerts;
        private AutoResetEvent alertsARE;
        /// <summary>
        /// Outgoing notification queue. Panel events, connect and disconnect events and
        /// configuration errors are enqueued here, and eventsARE is set after each one. The sender
        /// receives the queue in Init.
        /// </summary>
        private ConcurrentQueue<ISPCNotification> messagesToMilestone = new ConcurrentQueue<ISPCNotification>();
        /// <summary>
        /// One FlexCConnection per local IPv4 address, built in Start. Stop unhooks each one, stops
        /// it and then clears the list.
        /// </summary>
        private List<FlexCConnection> _listeningConnections;
        /// <summary>
        /// The connection the panel actually opened, taken from the latest
        /// NewConnectionEstablished. It is null until then, and every command is sent through it.
        /// Start's loop declares a local with the same name, so creating listeners does not set
        /// this field.
        /// </summary>
        private FlexCConnection _connection;
        /// <summary>
        /// Passed with str2 as the two arguments of EncryptionWrapper.ActivateFlexcEncryptionDll in
        /// Start. A result other than RET_OK ends Start before any listener opens.
        /// </summary>
        private string str1 = "TORDABEX_SL";
        private string str2 = "YOUR_FLEXC_ENCRYPTION_LICENSE_KEY";

        public DateTime _lastConnectionConfirmed { get; set; }

        /// <summary>
        /// The listening port as text, e.g. port 5000 gives "5000". It tags events, alerts and
        /// configurations, so two Panel instances on the same port would share an ID.
        /// </summary>
        public string PanelId { get { return this.ListeningPort.ToString(); } }

        public SPCSettings Settings { get { return settings; } }
        public string Name { get; private set; }             // SPC Panel name
        public string ListeningIPAddress { get; private set; } // IP used to listen for connections
        public int ListeningPort { get; private set; }       // Port used to listen for connections
        public string ManagementUser { get; private set; }   // FleXC user only management user
        public string ManagementPassword { get; private set; } // FleXC password
        /// <summary>
        /// Handed to every FlexCConnection created in Start.
        /// </summary>
        public string EncryptionKey { get; private set; }
        /// <summary>
        /// Assigned in Start and initialised there with the notification queue and eventsARE. Stop
        /// calls its Stop when it is set.
        /// </summary>
        public IToOtherSystemSender _eventSender;
        /// <summary>
        /// Signalled after every enqueue onto the notification queue so the sender can drain it.
        /// Start creates a fresh one each time, before any listener starts.
        /// </summary>
        public AutoResetEvent eventsARE;

        public delegate void DelLogMessage(bool isError, string message);
        /// <summary>
        /// Raised through onSendMessageToLog, with isError true for failures and unknown replies
        /// and false for the new-connection notice.
        /// </summary>
        public event DelLogMessage SendMessageToLog;
        public delegate void DelConnectionEstablished(string panelId);
        /// <summary>
        /// Raised with PanelId on each connection confirmation while IsConfigured is false.
        /// </summary>
        public event DelConnectionEstablished ConnectionEstablished;
        /// <summary>
        /// Raised on confirmations once the panel is configured. It is also raised after replies to
        /// silence-bells, set-clock and clear-all-alerts commands.
        /// </summary>
        public event DelConnectionEstablished UpdateConfiguration;
        public delegate void DelConfigurationObtained(PanelConfiguration panelCfg);
        /// <summary>
        /// Raised by GetConfig: with OnlyUpdateStatus false on the call that first configures the
        /// panel, and with OnlyUpdateStatus true on every call afterwards.
        /// </summary>
        public event DelConfigurationObtained ConfigurationObtained;
        public delegate void DelAlertsUpdated(PanelAlerts oldAlerts);
        /// <summary>
        /// Raised by GetAlerts with alerts copied before the request was sent, so its argument
        /// holds the previous set. The new set is already in _alerts.
        /// </summary>
        public event DelAlertsUpdated AlertsUpdated;

        /// <summary>
        /// Stores the connection parameters and creates the caches and wait handles. Nothing is
        /// opened or sent until Start.
        /// </summary>
        public Panel(string name, string listeningIPAddress, int listeningPort, string user, string password, string encryptionKey)
        {
            Name = name;
            ListeningIPAddress = listeningIPAddress;
            ListeningPort = listeningPort;
            ManagementUser = user;
            ManagementPassword = password;
            EncryptionKey = encryptionKey;
            settings = new SPCSettings()
            {
                Name = name,
                DefaultDetectorType = DetectorTypes.Volumetric,
                EncryptionKey = encryptionKey,
                ListeningIPAddress = listeningIPAddress,
                ListeningPort = (ushort)listeningPort,
                ManagementPassword = password,
                ManagementUser = user
            };
            configARE = new AutoResetEvent(false);
            configAreaArmedARE = new AutoResetEvent(false);
            this._areas = new ConcurrentDictionary<int, ISPCItemData>();
            this._areasForced = new ConcurrentDictionary<int, ISPCItemData>();
            this._zones = new ConcurrentDictionary<int, ISPCItemData>();
            this._outputs = new ConcurrentDictionary<int, ISPCItemData>();
            this._alerts = new ConcurrentDictionary<string, SPCAlert>();
            this._listeningConnections = new List<FlexCConnection>();
            alertsARE = new AutoResetEvent(false);
            // 60 * 1000 ms is 60 s. ResetTimer sets the same interval each time it restarts the
            // timer.
            this._timerConnection = new System.Timers.Timer(60 * 1000);
            this._timerConnection.Enabled = false;
        }

        /// <summary>
        /// Runs when 60 s pass without a ConnectionConfirmed. It reuses the close handler, which
        /// queues Panel_Disconnected if the panel was marked connected and then clears Connected.
        /// The connection object itself is not stopped.
        /// </summary>
        private void _timerConnection_Elapsed(object sender, ElapsedEventArgs e)
        {
            this._connection_ConnectionClosed(this._connection);
        }

        /// <summary>
        /// Method to Active or Deactive an SPC panel
        /// </summary>
        /// <param name="cmd">State assigned to the panel</param>
        /// <param name="panelId">ID of the panel that is affected for the method</param>
        /// <param name="user">User for the communication with the panel</param>
        /// <param name="password">Password for the communication with the panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public Dictionary<string, string> ActPanel(PanelCommands cmd, string panelId, string user = "", string password = "", string cmdIntrusion = "")
        {
            FleXMLMessage fxml = null;
            // Stays null unless ArmAll collects area results or ArmForced returns reasons. The
            // method returns it only when it has at least one entry, so success, unsupported
            // commands and exceptions all yield null.
            Dictionary<string, string> errorCodes = null;

            try
            {
                // panelId is parsed as an int only to label the log message. A non-numeric ID
                // throws FormatException, which the catch logs and turns into null. A null message
                // from the builder (empty cmdIntrusion, no connection or link down) skips the
                // whole switch.
                fxml = ConfigureFleXMLMessage(cmd, int.Parse(panelId), user, password, cmdIntrusion);

                if (fxml != null)
                {
                    // Areas whose MODE property equals "0" are the ones armed by ArmAll. DisarmAll
                    // targets every area with any other MODE value.
                    string cmdId = ((int)AreaStatus.Area_Unset).ToString();
                    switch (cmd)
                    {
                        case PanelCommands.SilenceAllBells:
                        case PanelCommands.SetDateAndTime:
                        case PanelCommands.ClearAllAlerts:
                            // Sent as built, without waiting. The matching reply raises
                            // UpdateConfiguration.
                            this._connection.SendCommand(fxml, fxml.User, fxml.Password);
                            break;
                        case PanelCommands.ArmAll:
                            // ActArea adds AREA_ID and MODE only when cmdIntrusion is
                            // CMD_AREA_CHANGE_MODE or CMD_GET_AREA_CHANGE_MODE_STATUS. The
                            // caller's cmdIntrusion must therefore name one of these for the areas
                            // to be armed.
                            foreach (KeyValuePair<int, ISPCItemData> areaDic in this._areas)
                            {
                                if (areaDic.Value.Properties.ContainsKey("MODE") && areaDic.Value.Properties["MODE"].Equals(cmdId))
                                {
                                    // Each ActArea call blocks for up to 3 s waiting for a status
                                    // reply, so ArmAll on n matching areas can take about 3n seconds.
                                    this.ActArea(areaDic.Key, AreaCommands.FullSet, user, password, cmdIntrusion);
                                    // _areasErrorCommands is shared and not cleared here, so after
                                    // each area the whole map, including earlier calls and other
                                    // areas, is copied into errorCodes. Later values overwrite
                                    // earlier ones per area key. Example: area 1 with 0 and area 2
                                    // with 5 give {"1":"0","2":"5"}, so a 0 entry alone still
                                    // makes the result non-null.
                                    if (_areasErrorCommands != null && _areasErrorCommands.Count > 0)
                                    {
                                        if (errorCodes == null)
                                            errorCodes = new Dictionary<string, string>();

                                        foreach (KeyValuePair<int, int> areaEntry in _areasErrorCommands)
                                        {
                                            if (!errorCodes.ContainsKey(areaEntry.Key.ToString()))
                                                errorCodes.Add(areaEntry.Key.ToString(), areaEntry.Value.ToString());
                                            else
                                                errorCodes[areaEntry.Key.ToString()] = areaEntry.Value.ToString();
                                        }
                                    }
                                }
                            }
                            break;
                        case PanelCommands.DisarmAll:
                            foreach (KeyValuePair<int, ISPCItemData> areaDic in this._areas)
                            {
                                // Sends Unset to every area whose MODE exists and differs from the
                                // Area_Unset code. No results are collected, so DisarmAll returns
                                // null whatever the panel replies.
                                if (areaDic.Value.Properties.ContainsKey("MODE") && !areaDic.Value.Properties["MODE"].Equals(cmdId))
                                {
                                    this.ActArea(areaDic.Key, AreaCommands.Unset, user, password, cmdIntrusion);
                                }
                            }
                            break;
                        // ArmForced ignores the message built above. It force-arms the areas
                        // reported by the status of area 0.
                        case PanelCommands.ArmForced:
                            // Area 0 is passed as the area to query for change-mode status. The
                            // returned map is area ID to concatenated "reason:message;" text, or
                            // null.
                            errorCodes = ActPanelForced(0, AreaCommands.ArmForced, user, password, cmdIntrusion);
                            break;
                        default:
                            // Any other PanelCommands value that reaches the switch is only
                            // logged, and no message is sent.
                            this.onSendMessageToLog(true, string.Format("Command not supported {0}", cmd));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActPanel]: An exception has occurred executing the command {0} on panel {1}", cmd, panelId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
                // An exception discards any partial results, so the caller cannot tell a failure
                // from a command that reported no errors.
                errorCodes = null;
            }

            // An empty map is reported as null as well.
            if (errorCodes != null && errorCodes.Count > 0)
                return errorCodes;

            return null;
        }

        /// <summary>
        /// Method to configure the FleXML with de assigned data.
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="cmd">Command assigned to the FleXML</param>
        /// <param name="idPanelAreaZoneOutputAlert">The ID for the panel, zone, area, output or alert that will be affected for the FleXML command.</param>
        /// <param name="user">User for the communication with the panel</param>
        /// <param name="password">Password for the communication with the panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        /// <returns>The configured FleXML. If exists problem it will return null.</returns>
        private FleXMLMessage ConfigureFleXMLMessage<T>(T cmd, int idPanelAreaZoneOutputAlert, string user = "", string password = "", string cmdIntrusion = "")
        {
            // Builds the message in three stages. It classifies the command by its enum type name,
            // picks the FleXML method enum from cmdIntrusion, then adds ID attributes through
            // ConfigureFleXMLMessageAttributes. Failures return null, except that Enum.Parse
            // throws ArgumentException to the caller when cmdIntrusion names no member of the
            // Intrusion, Output or Alerts enum chosen for area, zone, output or alert commands.
            FleXMLMessage fxml = null;
            int? idCmd = null;
            int? idCmdItem = null;
            string msgPanelAreaZoneOutputAlert = string.Empty;
            string checkCmdType = string.Empty;
            bool isPanelCommand = false;
            bool isAreaCommand = false;
            bool isZoneCommand = false;
            bool isOutputCommand = false;
            bool isAlertCommand = false;
            bool isCmdPanelSystem = false;
            bool isCmdPanelIntrusion = false;

            // _connection is set only by NewConnectionEstablished, so no message can be built
            // before the panel has connected.
            if (this._connection == null)
            {
                Logger.LogDebug(this.GetType(), "[ConfigureFleXMLMessage]: The connection is null.");
                return fxml;
            }

            // An empty cmdIntrusion ends here, so callers must always name the FleXML method
            // explicitly.
            if(string.IsNullOrEmpty(cmdIntrusion))
            {
                Logger.LogDebug(this.GetType(), "[ConfigureFleXMLMessage]: The intrusion command is empty.");
                return fxml;
            }

            // The command kind comes from the enum's type name, e.g. AreaCommands.FullSet gives
            // "AreaCommands", compared with the names in PanelAreaZoneOutputAlertCommandTypes. A
            // value of any other type leaves every flag false and idCmd null, so the method
            // returns null further down.
            checkCmdType = cmd.GetType().Name;
            if (!string.IsNullOrEmpty(checkCmdType))
            {
                isPanelCommand = checkCmdType.Equals(PanelAreaZoneOutputAlertCommandTypes.PanelCommands.ToString());
                isAreaCommand = checkCmdType.Equals(PanelAreaZoneOutputAlertCommandTypes.AreaCommands.ToString());
                isZoneCommand = checkCmdType.Equals(PanelAreaZoneOutputAlertCommandTypes.ZoneCommands.ToString());
                isOutputCommand = checkCmdType.Equals(PanelAreaZoneOutputAlertCommandTypes.OutputCommands.ToString());
                isAlertCommand = checkCmdType.Equals(PanelAreaZoneOutputAlertCommandTypes.AlertCommands.ToString());
            }

            if(!isPanelCommand && !isAreaCommand && !isZoneCommand && !isOutputCommand && !isAlertCommand)
            {
                msgPanelAreaZoneOutputAlert = string.Empty;
                idCmd = null;
            }

            if (isPanelCommand)
            {
                // The text is prepared here but is logged only if the connection turns out to be
                // down.
                msgPanelAreaZoneOutputAlert = string.Format("Panel not connected. Could not perform {0} on panel {1}.", cmd, idPanelAreaZoneOutputAlert);

                if (string.IsNullOrEmpty(cmdIntrusion))
                {
                    var cmdSel = Enum.Parse(typeof(PanelCommands), cmd.ToString());

                    if (cmdSel is PanelCommands)
                    {
                        switch ((PanelCommands)cmdSel)
                        {
                            case PanelCommands.SilenceAllBells:
                                cmdIntrusion = Intrusion.CMD_SILENCE_ALL_BELLS.ToString();
                                break;
                            case PanelCommands.ArmAll:
                                cmdIntrusion = Intrusion.CMD_AREA_CHANGE_MODE.ToString();
                                break;
                            case PanelCommands.DisarmAll:
                                cmdIntrusion = Intrusion.CMD_AREA_CHANGE_MODE.ToString();
                                break;
                            case PanelCommands.SetDateAndTime:
                                cmdIntrusion = TORDABEX.SPC.FleXML.Commands.System.CMD_SET_CLOCK.ToString();
                                break;
                            case PanelCommands.ClearAllAlerts:
                                cmdIntrusion = TORDABEX.SPC.FleXML.Commands.System.CMD_CLEAR_ALL_ALERTS.ToString();
                                break;
                            case PanelCommands.ArmForced:
                                cmdIntrusion = Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS.ToString();
                                break;
                        }
                    }
                }

                // A panel command is routed by which FleXML command enum holds cmdIntrusion as a
                // name. The comparison is an exact, case-sensitive string match, and a name in
                // neither enum leaves both flags false, so no message is built.
                isCmdPanelSystem = System.Enum.GetNames(typeof(TORDABEX.SPC.FleXML.Commands.System)).ToList().Where(q => q.Equals(cmdIntrusion)).ToList().Count > 0;
                isCmdPanelIntrusion = System.Enum.GetNames(typeof(TORDABEX.SPC.FleXML.Commands.Intrusion)).ToList().Where(q => q.Equals(cmdIntrusion)).ToList().Count > 0;

                // idCmd is the PanelCommands numeric value. It only serves as the item value that
                // triggers attributes for CMD_SET_CLOCK, and the attribute builder sends the
                // current time instead of it.
                idCmd = (int)Enum.Parse(typeof(PanelCommands), cmd.ToString());
            }

            if (isAreaCommand)
            {
                msgPanelAreaZoneOutputAlert = string.Format("Panel not connected. Could not perform {0} on area {1}.", cmd, idPanelAreaZoneOutputAlert);
                // For areas, idCmd is the AreaCommands value, which becomes the MODE attribute of
                // CMD_AREA_CHANGE_MODE.
                idCmd = (int)Enum.Parse(typeof(AreaCommands), cmd.ToString());
            }

            if (isZoneCommand)
            {
                msgPanelAreaZoneOutputAlert = string.Format("Panel not connected. Could not perform {0} on zone {1}.", cmd, idPanelAreaZoneOutputAlert);
                // For zones, outputs and alerts, idCmd is the enum value that becomes the ACTION
                // attribute.
                idCmd = (int)Enum.Parse(typeof(ZoneCommands), cmd.ToString());
            }

            if (isOutputCommand)
            {
                msgPanelAreaZoneOutputAlert = string.Format("Panel not connected. Could not perform {0} on output {1}.", cmd, idPanelAreaZoneOutputAlert);
                idCmd = (int)Enum.Parse(typeof(OutputCommands), cmd.ToString());
            }

            if (isAlertCommand)
            {
                msgPanelAreaZoneOutputAlert = string.Format("Panel not connected. Could not perform {0} on alert {1}.", cmd, idPanelAreaZoneOutputAlert);
                idCmd = (int)Enum.Parse(typeof(AlertCommands), cmd.ToString());
            }

            // A disconnected link is logged with the text prepared above and yields null. A
            // command of unknown type logs only ".".
            if (!this._connection.Connected)
            {
                this.onSendMessageToLog(true, msgPanelAreaZoneOutputAlert + ".");
                return fxml;
            }

            if (!idCmd.HasValue)
            {
                Logger.LogDebug(this.GetType(), "[ConfigureFleXMLMessage]: The command Id is empty or not has value.");                
                return fxml;
            }

            // An empty user or password falls back to the constructor's management credentials.
            // Only "" is compared, so a null argument passes through unchanged.
            if (user == "")
                user = ManagementUser;
            if (password == "")
                password = ManagementPassword;

            #region Configures the commands
            
            if (isPanelCommand)
            {
                // If a name existed in both System and Intrusion, the Intrusion branch below would
                // run last and its message would win.
                if (isCmdPanelSystem)
                    fxml = new FleXMLMessage(System.Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.System), cmdIntrusion).ToString(), user, password);

                if (isCmdPanelIntrusion)
                    fxml = new FleXMLMessage(Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Intrusion), cmdIntrusion).ToString(), user, password);
            }

            // Areas and zones always use the Intrusion enum. ToString on the parsed value gives
            // the member name, so a numeric string accepted by Enum.Parse is sent as that name.
            if (isAreaCommand || isZoneCommand)
                fxml = new FleXMLMessage(Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Intrusion), cmdIntrusion).ToString(), user, password);

            if (isOutputCommand)
                fxml = new FleXMLMessage(Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Output), cmdIntrusion).ToString(), user, password);

            if (isAlertCommand)
                fxml = new FleXMLMessage(Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Alerts), cmdIntrusion).ToString(), user, password);

            if(fxml != null)
            {
                // Stored on the message because every send passes fxml.User and fxml.Password back
                // to SendCommand.
                fxml.User = user;
                fxml.Password = password;

                if (isPanelCommand || isAreaCommand || isZoneCommand || isOutputCommand || isAlertCommand)
                    idCmdItem = null;

                if (isPanelCommand)
                {
                    if (isCmdPanelSystem)
                    {
                        var cmdSysSel = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.System), cmdIntrusion);

                        if (cmdSysSel is TORDABEX.SPC.FleXML.Commands.System)
                        {
                            switch((TORDABEX.SPC.FleXML.Commands.System)cmdSysSel)
                            {
                                case TORDABEX.SPC.FleXML.Commands.System.CMD_SET_CLOCK:
                                    // Setting the item value is what makes the attribute builder
                                    // run for CMD_SET_CLOCK. The value itself is replaced by the
                                    // current time.
                                    idCmdItem = idCmd.Value;
                                    break;
                                case TORDABEX.SPC.FleXML.Commands.System.CMD_CLEAR_ALL_ALERTS:
                                    break;
                            }
                        }
                    }
                }

                if(isAreaCommand || isZoneCommand)
                {
                    var cmdInSel = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Intrusion), cmdIntrusion);

                    if (cmdInSel is TORDABEX.SPC.FleXML.Commands.Intrusion)
                    {
                        switch ((TORDABEX.SPC.FleXML.Commands.Intrusion)cmdInSel)
                        {
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_AREA_CHANGE_MODE:
                                idCmdItem = idCmd.Value;
                                break;
                            // A status query sends a fixed area command of FullSet instead of the
                            // caller's enum value.
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS:
                                idCmdItem = (int)AreaCommands.FullSet;
                                break;
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_ZONE_CONTROL:
                                // CMD_ZONE_CONTROL passes the ZoneCommands value through as the
                                // ACTION. Any other Intrusion method leaves idCmdItem null and
                                // goes out without attributes.
                                idCmdItem = idCmd.Value;
                                break;
                        }
                    }
                }

                if (isOutputCommand)
                {
                    var cmdOut = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Output), cmdIntrusion);

                    // Only CMD_MG_CONTROL receives MG_ID and ACTION. Any other Output method is
                    // sent without attributes.
                    if(cmdOut is TORDABEX.SPC.FleXML.Commands.Output && ((TORDABEX.SPC.FleXML.Commands.Output)cmdOut) == TORDABEX.SPC.FleXML.Commands.Output.CMD_MG_CONTROL)
                    {
                        idCmdItem = idCmd.Value;
                    }
                }

                if (isAlertCommand)
                {
                    var cmdAlert = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Alerts), cmdIntrusion);

                    // Only CMD_ALERT_CONTROL receives ALERT_ID and ACTION here. ActAlert adds the
                    // group attributes after this returns.
                    if (cmdAlert is TORDABEX.SPC.FleXML.Commands.Alerts && ((TORDABEX.SPC.FleXML.Commands.Alerts)cmdAlert) == TORDABEX.SPC.FleXML.Commands.Alerts.CMD_ALERT_CONTROL)
                    {
                        idCmdItem = idCmd.Value;
                    }
                }

                // Attributes are added only for methods that set idCmdItem. Other methods, e.g.
                // CMD_CLEAR_ALL_ALERTS, go out with no ID attributes.
                if (idCmdItem.HasValue)
                    ConfigureFleXMLMessageAttributes(cmdIntrusion, idPanelAreaZoneOutputAlert, idCmdItem.Value, checkCmdType, ref fxml);
            }
            #endregion

            return fxml;
        }

        /// <summary>
        /// Adds the ID and command attributes to fxml. The pair depends on the kind and method:
        /// AREA_ID/MODE for area methods, ZONE_ID/ACTION, MG_ID/ACTION or ALERT_ID/ACTION, and the
        /// current time as TIME for CMD_SET_CLOCK.
        /// </summary>
        private void ConfigureFleXMLMessageAttributes(string cmdIntrusion, int idPanelAreaZoneOutputAlert, int idCmd, string cmdTypeName, ref FleXMLMessage fxml)
        {
            // Re-derives the command kind from cmdTypeName instead of receiving flags, so it must
            // be given the same enum type name ConfigureFleXMLMessage classified. fxml is only
            // changed through AddCommandAttribute and is never reassigned.
            if (fxml != null)
            {
                bool isPanelCommand = false;
                bool isAreaCommand = false;
                bool isZoneCommand = false;
                bool isOutputCommand = false;
                bool isAlertCommand = false;
                if (!string.IsNullOrEmpty(cmdTypeName))
                {
                    isPanelCommand = cmdTypeName.Equals(PanelAreaZoneOutputAlertCommandTypes.PanelCommands.ToString());
                    isAreaCommand = cmdTypeName.Equals(PanelAreaZoneOutputAlertCommandTypes.AreaCommands.ToString());
                    isZoneCommand = cmdTypeName.Equals(PanelAreaZoneOutputAlertCommandTypes.ZoneCommands.ToString());
                    isOutputCommand = cmdTypeName.Equals(PanelAreaZoneOutputAlertCommandTypes.OutputCommands.ToString());
                    isAlertCommand = cmdTypeName.Equals(PanelAreaZoneOutputAlertCommandTypes.AlertCommands.ToString());
                }

                if (isPanelCommand)
                {
                    bool isCmdSystem = false;
                    if (!string.IsNullOrEmpty(cmdIntrusion))
                    {
                        // Same exact-name check against the System enum that the caller used.
                        isCmdSystem = System.Enum.GetNames(typeof(TORDABEX.SPC.FleXML.Commands.System)).ToList().Where(q => q.Equals(cmdIntrusion)).ToList().Count > 0;
                    }

                    if (isCmdSystem)
                    {
                        var cmdSysSel = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.System), cmdIntrusion);

                        if (cmdSysSel is TORDABEX.SPC.FleXML.Commands.System)
                        {
                            switch ((TORDABEX.SPC.FleXML.Commands.System)cmdSysSel)
                            {
                                case TORDABEX.SPC.FleXML.Commands.System.CMD_SET_CLOCK:
                                    // CMD_SET_CLOCK carries the local time in the TIME attribute.
                                    fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.TIME.ToString(), DateTime.Now);
                                    break;
                                case TORDABEX.SPC.FleXML.Commands.System.CMD_CLEAR_ALL_ALERTS:
                                    break;
                            }
                        }
                    }
                }

                if (isAreaCommand || isZoneCommand)
                {
                    var cmdInSel = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Intrusion), cmdIntrusion);

                    if (cmdInSel is TORDABEX.SPC.FleXML.Commands.Intrusion)
                    {
                        switch ((TORDABEX.SPC.FleXML.Commands.Intrusion)cmdInSel)
                        {
                            // A status query and a mode change share AREA_ID and MODE. For the
                            // status query, idCmd arrives as (int)AreaCommands.FullSet from the
                            // caller.
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS:
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_AREA_CHANGE_MODE:
                                fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.AREA_ID.ToString(), idPanelAreaZoneOutputAlert);
                                fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.MODE.ToString(), idCmd);
                                break;
                            case TORDABEX.SPC.FleXML.Commands.Intrusion.CMD_ZONE_CONTROL:
                                fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ZONE_ID.ToString(), idPanelAreaZoneOutputAlert);
                                fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ACTION.ToString(), idCmd);
                                break;
                        }
                    }
                }

                if (isOutputCommand)
                {
                    var cmdOut = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Output), cmdIntrusion);

                    if (cmdOut is TORDABEX.SPC.FleXML.Commands.Output && ((TORDABEX.SPC.FleXML.Commands.Output)cmdOut) == TORDABEX.SPC.FleXML.Commands.Output.CMD_MG_CONTROL)
                    {
                        fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.MG_ID.ToString(), idPanelAreaZoneOutputAlert);
                        fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ACTION.ToString(), idCmd);
                    }
                }

                if (isAlertCommand)
                {
                    var cmdAlert = Enum.Parse(typeof(TORDABEX.SPC.FleXML.Commands.Alerts), cmdIntrusion);

                    if (cmdAlert is TORDABEX.SPC.FleXML.Commands.Alerts && ((TORDABEX.SPC.FleXML.Commands.Alerts)cmdAlert) == TORDABEX.SPC.FleXML.Commands.Alerts.CMD_ALERT_CONTROL)
                    {
                        fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ALERT_ID.ToString(), idPanelAreaZoneOutputAlert);
                        fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ACTION.ToString(), idCmd);
                    }
                }
            }
        }

        /// <summary>
        /// Method to Active or Deactive an SPC area
        /// </summary>
        /// <param name="areaId">ID of the area that is affected for the method</param>
        /// <param name="cmd">State assigned to the area</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public void ActArea(int areaId, AreaCommands cmd, string user = "", string password = "", string cmdIntrusion = "")
        {
            FleXMLMessage fxml = null;

            try
            {
                // Uses the caller's cmdIntrusion. ActAreaForced and ActPanel's ArmAll pass their
                // own values, and only CMD_AREA_CHANGE_MODE produces a mode change with AREA_ID
                // and MODE.
                fxml = ConfigureFleXMLMessage(cmd, areaId, user, password, cmdIntrusion);

                if (fxml != null)
                {
                    // Seeds 0 for the area so ActPanel sees an entry even when no ERROR reply
                    // arrives. A value left by an earlier call is kept until a reply overwrites
                    // it.
                    if (!_areasErrorCommands.ContainsKey(areaId))
                        _areasErrorCommands.TryAdd(areaId, 0);
                    
                    // areaInfo tells the REPLY_AREA_CHANGE_MODE reply handler which area an ERROR reply belongs
                    // to. Concurrent calls overwrite each other's value.
                    areaInfo = new SPCArea();
                    areaInfo.ID = areaId;
                    // The send runs on a pool task that is not awaited. Exceptions thrown by
                    // SendCommand stay in the task and do not reach this method's catch.
                    var t1 = Task.Run(() => {
                        this._connection.SendCommand(fxml, fxml.User, fxml.Password);
                    });

                    // Returns after 3000 ms at most. A signal left by an earlier status reply that
                    // nobody waited for releases it at once. The method returns the same way
                    // whether or not the wait succeeds.
                    if (this.configAreaArmedARE.WaitOne(3000))
                    {
                        if(t1 != null)
                            t1.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActArea]: An exception has occurred executing the command {0} on area {1}", cmd, areaId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Method to Active or Deactive an SPC area
        /// </summary>
        /// <param name="cmd">State assigned to the area</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public Dictionary<string, string> ActPanelForced(int areaId, AreaCommands cmd, string user = "", string password = "", string cmdIntrusion = "")
        {
            // Maps area ID to the "reason:message;" text built from ActAreaForced's results. It is
            // returned only when non-empty.
            Dictionary<string, string> errorCodes = new Dictionary<string, string>();
            Dictionary<string, string> errorCodesTemp = null;

            try
            {
                // Requests change-mode status for areaId (0 from ActPanel) and refreshes
                // _areasForced. GetArmForced waits up to 3 s on configAreaArmedARE inside this 5 s
                // wait, and t.Result is not read after a timeout because && short-circuits.
                var t = Task<string>.Run(() => { return GetArmForced(SPCItemTypes.Area, areaId, "AREA", null); });

                bool ok = t.Wait(5000) && t.Result != "ERROR";

                string reasonEntry = string.Empty;
                string strReasonText = string.Empty;

                string spcArmedToForceArea = Intrusion.CMD_AREA_CHANGE_MODE.ToString();

                if (ok)
                {
                    if(_areasForced != null && _areasForced.Count > 0)
                    {
                        // ToList takes a snapshot of the keys, so entries added by later status
                        // replies while the loop runs are not visited.
                        foreach (var area in _areasForced.Keys.ToList())
                        {
                            spcArmedToForceArea = Intrusion.CMD_AREA_CHANGE_MODE.ToString();
                            // Each area is force-armed with FullSet and CMD_AREA_CHANGE_MODE
                            // whatever cmd and cmdIntrusion were passed. Those two parameters
                            // appear only in the exception log.
                            errorCodesTemp = ActAreaForced(area, AreaCommands.FullSet, user, password, spcArmedToForceArea);

                            reasonEntry = string.Empty;
                            strReasonText = string.Empty;

                            if (errorCodesTemp != null && errorCodesTemp.Count > 0)
                            {
                                // Each pair from ActAreaForced becomes "key:value;". For a reason
                                // code r with text T that is "r:T;", and a piece already in the
                                // text is not appended again.
                                foreach (KeyValuePair<string, string> error in errorCodesTemp)
                                {
                                    reasonEntry = string.Empty;
                                    if (!string.IsNullOrEmpty(error.Key) && !string.IsNullOrEmpty(error.Value))
                                        reasonEntry += error.Key + ":" + error.Value + ";";

                                    if (!string.IsNullOrEmpty(reasonEntry))
                                        if (!strReasonText.Contains(reasonEntry))
                                            strReasonText += reasonEntry;
                                }
                            }

                            // An area with no collected reasons is left out of the result.
                            if (!string.IsNullOrEmpty(strReasonText))
                                if (!errorCodes.ContainsKey(area.ToString()))
                                    errorCodes.Add(area.ToString(), strReasonText);
                        }
                    }
                }
                else
                {
                    this.onSendMessageToLog(true, "SubTask PANEL AREAS did not end properly.");
                }

                // Fixed 500 ms pause before returning, taken after both the success and the
                // failure path.
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActPanelForced]: An exception has occurred executing the command {0} on area {1}", cmd, areaId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
                // Any exception discards the partial map, so the caller receives null.
                errorCodes = null;
            }

            if (errorCodes != null && errorCodes.Count > 0)
                return errorCodes;

            return null;
        }

        /// <summary>
        /// Method to Active or Deactive an SPC area
        /// </summary>
        /// <param name="areaId">ID of the area that is affected for the method</param>
        /// <param name="cmd">State assigned to the area</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public Dictionary<string, string> ActAreaForced(int areaId, AreaCommands cmd, string user = "", string password = "", string cmdIntrusion = "")
        {
            // Refreshes the status of one area, then acts on its nonzero REASON_* codes. No
            // reasons means a plain FullSet. Only zone and alert reasons means inhibiting those
            // zones and the available alerts, then FullSet. Any other reason means no arming, and
            // each blocking reason is returned as code to MSG_REASON_0_<NAME>.
            Dictionary<string, string> errorCodes = new Dictionary<string, string>();

            int idZone = 0;

            string spcTurnOnAreaOrOutput = string.Empty;
            string spcForceArmEnable = string.Empty;
            string spcMsgAlert = string.Empty;

            spcTurnOnAreaOrOutput = Intrusion.CMD_AREA_CHANGE_MODE.ToString();
            spcForceArmEnable = Intrusion.CMD_ZONE_CONTROL.ToString();
            spcMsgAlert = Alerts.CMD_ALERT_CONTROL.ToString();

            try
            {
                // Same status refresh as in ActPanelForced, so an area is queried again even right
                // after ActPanelForced queried area 0.
                var t = Task<string>.Run(() => { return GetArmForced(SPCItemTypes.Area, areaId, "AREA", null); });

                bool ok = t.Wait(5000) && t.Result != "ERROR";

                // Holds each distinct SPCReasons value in the order Enum.GetNames lists them,
                // which is by value. An index in this list is later used as an index into
                // Enum.GetNames, and the two line up only while SPCReasons has no duplicate
                // values.
                List<int> reasonFullContent = new List<int>();
                foreach(string reason in Enum.GetNames(typeof(SPCReasons)))
                {
                    if (!reasonFullContent.Contains((int)Enum.Parse(typeof(SPCReasons), reason)))
                    {
                        reasonFullContent.Add((int)Enum.Parse(typeof(SPCReasons), reason));
                    }
                }

                if (ok)
                {                    
                    // If the refresh did not list areaId, nothing is armed and null is returned.
                    if(_areasForced.ContainsKey(areaId))
                    {
                        // Every property whose key starts with REASON_ is parsed as an int and
                        // zeros are dropped. A non-numeric value throws, which the catch turns
                        // into null. The zone and alert ranges are open, so a reason equal to
                        // SPCReasons.Zone or SPCReasons.Alert itself falls in neither and blocks
                        // arming.
                        List<int> reasons = _areasForced[areaId].Properties.Where(q => q.Key.StartsWith("REASON_")).Select(u => int.Parse(u.Value)).Where(y => y != 0).ToList();
                        List<int> reasonsZones = reasons.Where(q => q > (int)SPCReasons.Zone && q < (int)SPCReasons.Alert).ToList();
                        List<int> reasonsAlerts = reasons.Where(q => q > (int)SPCReasons.Alert && q < (int)SPCReasons.Unknown).ToList();

                        int reasonsCount = reasons.Count;
                        int reasonsZonesCount = reasonsZones.Count;
                        int reasonsAlertsCount = reasonsAlerts.Count;

                        string reasonEntry = string.Empty;

                        if (reasonsCount > 0)
                        {
                            // Sorting fixes the order in which zones are inhibited and in which
                            // blocking reasons are added to the result.
                            reasons.Sort();
                            reasonsZones.Sort();
                            reasonsAlerts.Sort();                            
                            // Silencing covers every alert that is not isolated, inhibited or a
                            // status group, not only those tied to the reported alert reasons.
                            List<SPCAlert> alertsAvailable = this._alerts.Where(q => !q.Value.Isolated && !q.Value.Inhibited && q.Value.GroupType != AlertGroupType.Unknown).Select(u => u.Value).ToList();

                            int countEq = 0;
                            if (reasonsZonesCount > 0)
                                countEq += reasonsZonesCount;
                            if (reasonsAlertsCount > 0)
                                countEq += reasonsAlertsCount;

                            // Force-arming goes ahead only when every reason is a zone or an
                            // alert. One other reason blocks the whole area.
                            if (reasonsCount == countEq)
                            {
                                if (reasonsZonesCount > 0)
                                {
                                    // Opening the zone                            
                                    foreach (var reason in reasonsZones)
                                    {
                                        // The zone ID is the reason minus the SPCReasons.Zone
                                        // base, e.g. a reason of Zone + 4 inhibits zone 4.
                                        idZone = reason - (int)SPCReasons.Zone;
                                        // ActZone sends without waiting for a reply, and the 200
                                        // ms pause separates consecutive commands.
                                        ActZone(idZone, ZoneCommands.Inhibit, user, password, spcForceArmEnable);
                                        System.Threading.Thread.Sleep(200);
                                    }
                                }

                                if(reasonsAlertsCount > 0)
                                {
                                    // Alerts to silence
                                    foreach (var al in alertsAvailable)
                                    {
                                        // ActAlert adds the alert's own group type and group ID to
                                        // each inhibit command.
                                        ActAlert(al, AlertCommands.Inhibit, user, password, spcMsgAlert);
                                        System.Threading.Thread.Sleep(200);
                                    }
                                }

                                // Arming is tried once after all inhibits. Its outcome goes into
                                // _areasErrorCommands through the reply handler, not into this
                                // method's result.
                                ActArea(areaId, AreaCommands.FullSet, user, password, spcTurnOnAreaOrOutput);
                                System.Threading.Thread.Sleep(500);
                            }
                            else
                            {
                                reasonEntry = string.Empty;
                                // Only reasons outside the zone and alert lists are reported here.
                                foreach (var reason in reasons)
                                {
                                    if (!reasonsZones.Contains(reason) && !reasonsAlerts.Contains(reason))
                                    {
                                        int reasonCodeFind = -1;
                                        reasonEntry = string.Empty;
                                        // For each blocking reason the loop maps a reason inside
                                        // the Area, Zone or Alert range to that range's base
                                        // value, then walks the distinct values until one matches.
                                        // The matching index picks the name from Enum.GetNames,
                                        // e.g. a reason between Area and Zone gives
                                        // MSG_REASON_0_AREA. A reason that matches no value adds
                                        // no entry.
                                        foreach (int reasonCodeGeneric in reasonFullContent)
                                        {
                                            reasonCodeFind++;
                                            int reasonCodeChk = reason;
                                            if (reason > (int)SPCReasons.Area && reason < (int)SPCReasons.Zone)
                                                reasonCodeChk = (int)SPCReasons.Area;
                                            else if (reason > (int)SPCReasons.Zone && reason < (int)SPCReasons.Alert)
                                                reasonCodeChk = (int)SPCReasons.Zone;
                                            else if (reason > (int)SPCReasons.Alert && reason < (int)SPCReasons.Unknown)
                                                reasonCodeChk = (int)SPCReasons.Alert;

                                            if (reasonCodeGeneric.Equals(reasonCodeChk))
                                            {
                                                reasonEntry =
                                                    string.Format(
                                                        "MSG_REASON_0_{0}",
                                                        Enum.GetNames(typeof(SPCReasons)).GetValue(reasonCodeFind)
                                                    ).ToUpper();

                                                if(!string.IsNullOrEmpty(reasonEntry))
                                                    if(!errorCodes.ContainsKey(reason.ToString()))
                                                    {
                                                        errorCodes.Add(reason.ToString(), reasonEntry);
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no nonzero reasons the area is armed directly.
                            ActArea(areaId, AreaCommands.FullSet, user, password, spcTurnOnAreaOrOutput);
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                }
                else
                {
                    // A status timeout or "ERROR" skips arming and leaves the result empty, so
                    // null is returned.
                    this.onSendMessageToLog(true, "SubTask AREAS did not end properly.");
                }

                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActAreaForced]: An exception has occurred executing the command {0} on area {1}", cmd, areaId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
                // Any exception discards the collected reasons, so the caller receives null.
                errorCodes = null;
            }

            if (errorCodes != null && errorCodes.Count > 0)
                return errorCodes;

            return null;
        }


        /// <summary>
        /// Method to Active or Deactive an SPC zone
        /// </summary>
        /// <param name="zoneId">ID of the zone that is affected for the method</param>
        /// <param name="cmd">State assigned to the zone</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public void ActZone(int zoneId, ZoneCommands cmd, string user = "", string password = "", string cmdIntrusion = "")
        {
            FleXMLMessage fxml = null;

            try
            {
                // zoneInfo is set even when no message is built, so the next REPLY_ZONE_CONTROL is
                // filed under this zone.
                fxml = ConfigureFleXMLMessage(cmd, zoneId, user, password, cmdIntrusion);
                zoneInfo = new SPCZone();
                zoneInfo.ID = zoneId;

                // Sent without waiting. The RESULT arrives later through REPLY_ZONE_CONTROL into
                // _zoneErrorCommands.
                if (fxml != null)
                    this._connection.SendCommand(fxml, fxml.User, fxml.Password);
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActZone]: An exception has occurred executing the command {0} on zone {1}", cmd, zoneId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Method to Active or Deactive an SPC output
        /// </summary>
        /// <param name="outputId">ID of the output that is affected for the method</param>
        /// <param name="cmd">State assigned to the output</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdIntrusion">FleXML method to use</param>
        public void ActOutput(int outputId, OutputCommands cmd, string user = "", string password = "", string cmdIntrusion = "")
        {
            FleXMLMessage fxml = null;

            try
            {
                fxml = ConfigureFleXMLMessage(cmd, outputId, user, password, cmdIntrusion);

                // Sent without waiting. The REPLY_MG_CONTROL handler logs the reply only when its
                // CMD_RESULT is ERROR.
                if (fxml != null)
                    this._connection.SendCommand(fxml, fxml.User, fxml.Password);
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActOutput]: An exception has occurred executing the command {0} on output {1}", cmd, outputId);

                if (!string.IsNullOrEmpty(cmdIntrusion))
                    msg = msg + " for intrusion command " + cmdIntrusion;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Method to Active or Deactive an SPC alert
        /// </summary>
        /// <param name="_spcAlert">Alert that is affected for the method</param>
        /// <param name="cmd">State assigned to the alert</param>
        /// <param name="user">User for the communication with the SPC panel</param>
        /// <param name="password">Password for the communication with the SPC panel</param>
        /// <param name="cmdAlert">FleXML method to use</param>
        public void ActAlert(SPCAlert _spcAlert, AlertCommands cmd, string user = "", string password = "", string cmdAlert = "")
        {
            FleXMLMessage fxml = null;

            try
            {
                // The alert's AlertId is used as the ID.
                fxml = ConfigureFleXMLMessage(cmd, _spcAlert.AlertId, user, password, cmdAlert);

                if (fxml != null)
                {
                    // Both group values are copied from the alert's Properties. A missing key
                    // throws KeyNotFoundException, which the catch logs without sending.
                    fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ALERT_GROUP_TYPE.ToString(), _spcAlert.Properties[SPCFleXMLMethodAttributes.ALERT_GROUP_TYPE.ToString()]);
                    fxml.AddCommandAttribute(SPCFleXMLMethodAttributes.ALERT_GROUP_ID.ToString(), _spcAlert.Properties[SPCFleXMLMethodAttributes.ALERT_GROUP_ID.ToString()]);

                    this._connection.SendCommand(fxml, fxml.User, fxml.Password);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("[ActAlert]: An exception has occurred executing the command {0} on alert {1}", cmd, _spcAlert.AlertId);

                if (!string.IsNullOrEmpty(cmdAlert))
                    msg = msg + " for alert command " + cmdAlert;

                TORDABEX.Utils.Logger.LogDebug(this.GetType(), msg + ". Exception: " + ex.Message);
            }
        }


        public void Start(IToOtherSystemSender eventSender)
        {
            // Activation must succeed before any listener opens. On failure Start returns with no
            // listeners and no sender, and the timer stays unhooked.
            SpcRet ret1 = EncryptionWrapper.ActivateFlexcEncryptionDll(str1, str2);
            if (ret1 != SpcRet.RET_OK)
            {
                this.onSendMessageToLog(true, string.Format("Panel {0}: Could not activate FlexEncryptionDll... Error ({1})", PanelId, ret1));
                return;
            }
            // A new queue is created on each Start. The sender below is handed this instance, so
            // it must be created before Init. eventsARE is created before the listeners start, so
            // a panel event handled at once finds it.
            messagesToMilestone = new ConcurrentQueue<ISPCNotification>();
            eventsARE = new AutoResetEvent(false);
            // One listener per IPv4 unicast address on interfaces that are up and not
            // receive-only. IPv6 addresses are skipped, and every listener uses the same
            // ListeningPort.
            foreach (IPAddress localIP in NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => !i.IsReceiveOnly && i.OperationalStatus == OperationalStatus.Up)
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .Select(i => i.Address)
                .Where(i => i.AddressFamily == AddressFamily.InterNetwork)
                .ToList())
            {
                // A failure on one address is logged and the remaining addresses continue.
                try
                {
                    // This local shadows the _connection field. The field is set only when the
                    // panel connects through one of these listeners.
                    FlexCConnection _connection = new FlexCConnection(localIP.ToString(), ListeningPort, EncryptionKey);
                    _connection.NewConnectionEstablished += new FlexCConnection.NewConnection(_connection_NewConnectionEstablished);
                    _connection.NewEventReceived += new FlexCConnection.NewEvent(_connection_NewEventReceived);
                    _connection.NewMessageReceived += new FlexCConnection.NewMessageBytes(_connection_NewMessageReceived);
                    _connection.NewXMLMessageReceived += new FlexCConnection.NewMessageXML(_connection_NewXMLMessageReceived);
                    _connection.ConnectionConfirmed += new FlexCConnection.DelConnectionConfirmed(_connection_ConnectionConfirmed);
                    _connection.ConnectionClosed += new FlexCConnection.DelConnectionClosed(_connection_ConnectionClosed);
                    _connection.StartConnection();
                    // The listener is added only after StartConnection returns, so Stop never
                    // touches a listener that failed to start.
                    this._listeningConnections.Add(_connection);
                }
                catch (Exception ex)
                {
                    Logger.LogException(this.GetType(), ex, true);
                }
            }
            _eventSender = eventSender;
            // Init receives null as its first argument, then the notification queue and eventsARE
            // created above.
            _eventSender.Init(null, messagesToMilestone, eventsARE);
            _eventSender.Start();

            // With AutoReset false the timer fires once per start. It is not started here, so no
            // timeout runs until the first confirmation calls ResetTimer.
            this._timerConnection.AutoReset = false;
            this._timerConnection.Elapsed += this._timerConnection_Elapsed;
        }

        private void _connection_ConnectionClosed(FlexCConnection conn)
        {
            // Every listener's close, and the watchdog, lead here, and conn is not used. The event
            // is queued only while Connected is true, so a close after a timeout produces no
            // second event.
            if (this.Connected)
            {
                // PanelEvents are this class's own IDs for connection loss and resume events.
                var ev = new SPCEvent() { EV_ID = (uint)PanelEvents.Panel_Disconnected, EV_DESC = SPCEventTranslator.GetEventName(SPCState.Panel_Disconnected) };
                messagesToMilestone.Enqueue(ev);
                eventsARE.Set();
            }

            this.Connected = false;
        }

        public void Stop()
        {
            foreach (var _connection in _listeningConnections)
            {
                // Each handler is removed with a new delegate instance. This works because
                // delegates for the same method on the same target compare equal.
                _connection.ConnectionClosed -= new FlexCConnection.DelConnectionClosed(_connection_ConnectionClosed);
                _connection.ConnectionConfirmed -= new FlexCConnection.DelConnectionConfirmed(_connection_ConnectionConfirmed);
                _connection.NewConnectionEstablished -= new FlexCConnection.NewConnection(_connection_NewConnectionEstablished);
                _connection.NewMessageReceived -= new FlexCConnection.NewMessageBytes(_connection_NewMessageReceived);
                _connection.NewEventReceived -= new FlexCConnection.NewEvent(_connection_NewEventReceived);
                _connection.NewXMLMessageReceived -= new FlexCConnection.NewMessageXML(_connection_NewXMLMessageReceived);
                _connection.StopConnection();
            }

            // _connection still refers to the last panel connection after Stop.
            _listeningConnections.Clear();

            if (_eventSender != null)
                _eventSender.Stop();

            // The Elapsed handler is removed here, and a later Start hooks it again.
            this._timerConnection.Elapsed -= this._timerConnection_Elapsed;
            this._timerConnection.Stop();
        }

        private void _connection_NewXMLMessageReceived(XDocument xDoc)
        {
            try
            {
                // Only documents rooted at FLEXML_REPLY are handled. The method is the first
                // child's element name parsed as SPCFleXMLMethods, so an unknown name throws
                // ArgumentException into the catch, which logs it both ways.
                var root = xDoc.Element("FLEXML_REPLY");
                if (root == null) return;
                XElement node = (XElement)root.FirstNode;

                switch ((SPCFleXMLMethods)Enum.Parse(typeof(SPCFleXMLMethods), node.Name.ToString()))
                {
                    case SPCFleXMLMethods.REPLY_GET_AREA_STATUS:
                        {
                            // The cache is updated in place, so a reader running at the same time
                            // can see a mix of old and new entries.
                            var listAreas = this._areas;
                            // The raw reply is logged at info level only while the cache is empty.
                            if (listAreas.IsEmpty)
                            {
                                Logger.LogInfo(this.GetType(), string.Format("Areas count (descendants): {0}", node.Descendants().Count()));
                                Logger.LogInfo(this.GetType(), string.Format("Reply:{0}{1}", Environment.NewLine, node));
                            }

                            bool confirmConfig = false;
                            // Descendants yields every element at any depth below the reply node,
                            // and each one is parsed as an area.
                            foreach (var el in node.Descendants())
                            {
                                SPCAreaConfig config = new SPCAreaConfig();
                                config.SetProperties(el);

                                // Remove followed by GetOrAdd replaces the entry with the new
                                // object. The two steps are separate, so another thread can
                                // briefly miss the key.
                                if (listAreas.ContainsKey(config.Id))
                                {
                                    ISPCItemData removedArea;
                                    listAreas.TryRemove(config.Id, out removedArea);
                                }
                                listAreas.GetOrAdd(config.Id, config);
                                confirmConfig = true;
                            }
                            // At least one element counts as success: stale IDs are pruned and
                            // configARE is released. An empty reply counts as failure.
                            if (confirmConfig)
                            {
                                RemoveNotListed(listAreas, node, "AREA_ID");
                                configARE.Set();
                            }
                            else
                            {
                                // RESULT is parsed by name or number into SPCReplyErrors, and
                                // Generic stands when the attribute is missing. configARE is not
                                // set on this path, so the waiting GetConfig times out after 3 s.
                                SPCReplyErrors result = SPCReplyErrors.Generic;
                                foreach (var att in node.Attributes())
                                {
                                    if (att.Name.LocalName.ToUpper() == "RESULT")
                                        result = (SPCReplyErrors)Enum.Parse(typeof(SPCReplyErrors), att.Value);
                                }
                                _lastErrorByCommand[SPCFleXMLMethods.REPLY_GET_AREA_STATUS] = result;
                                onSendMessageToLog(true, string.Format("Error getting areas configuration ({0}).", result));
                            }
                        }
                        break;
                    // Same replace, prune and release scheme as areas, keyed by zone ID and pruned
                    // by ZONE_ID.
                    case SPCFleXMLMethods.REPLY_GET_ZONE_STATUS:
                        {
                            var listZones = this._zones;
                            if (listZones.IsEmpty)
                            {
                                Logger.LogInfo(this.GetType(), string.Format("Zones count (descendants): {0}", node.Descendants().Count()));
                                Logger.LogInfo(this.GetType(), string.Format("Reply:{0}{1}", Environment.NewLine, node));
                            }

                            bool confirmConfig = false;
                            foreach (var el in node.Descendants())
                            {
                                SPCZoneConfig config = new SPCZoneConfig();
                                config.SetProperties(el);

                                if (listZones.ContainsKey(config.Id))
                                {
                                    ISPCItemData removedZone;
                                    listZones.TryRemove(config.Id, out removedZone);
                                }
                                listZones.GetOrAdd(config.Id, config);
                                confirmConfig = true;
                            }
                            if (confirmConfig)
                            {
                                RemoveNotListed(listZones, node, "ZONE_ID");
                                configARE.Set();
                            }
                            else
                            {
                                SPCReplyErrors result = SPCReplyErrors.Generic;
                                foreach (var att in node.Attributes())
                                {
                                    if (att.Name.LocalName.ToUpper() == "RESULT")
                                        result = (SPCReplyErrors)Enum.Parse(typeof(SPCReplyErrors), att.Value);
                                }
                                _lastErrorByCommand[SPCFleXMLMethods.REPLY_GET_ZONE_STATUS] = result;
                                onSendMessageToLog(true, string.Format("Error getting zones configuration ({0}).", result));
                            }
                        }
                        break;
                    case SPCFleXMLMethods.REPLY_GET_MG_STATUS:
                        {
                            var listOutputs = this._outputs;
                            if (listOutputs.IsEmpty)
                            {
                                Logger.LogInfo(this.GetType(), string.Format("Outputs count (descendants): {0}", node.Descendants().Count()));
                                Logger.LogInfo(this.GetType(), string.Format("Reply:{0}{1}", Environment.NewLine, node));
                            }

                            // Items are stored whatever RESULT says. Only pruning and the release
                            // of GetConfig depend on it.
                            foreach (var el in node.Descendants())
                            {
                                SPCOutputConfig config = new SPCOutputConfig();
                                config.SetProperties(el);
                                if (listOutputs.ContainsKey(config.Id))
                                {
                                    ISPCItemData removedOutput;
                                    listOutputs.TryRemove(config.Id, out removedOutput);
                                }
                                listOutputs.GetOrAdd(config.Id, config);
                            }
                            // Unlike areas and zones, outputs count as successful only on an
                            // explicit OK. An empty but successful list still releases
                            // GetConfig.
                            SPCReplyErrors result = SPCReplyErrors.Generic;
                            foreach (var att in node.Attributes())
                            {
                                if (att.Name.LocalName.ToUpper() == "RESULT")
                                    result = (SPCReplyErrors)Enum.Parse(typeof(SPCReplyErrors), att.Value);
                            }
                            _lastErrorByCommand[SPCFleXMLMethods.REPLY_GET_MG_STATUS] = result;
                            if (result == SPCReplyErrors.OK)
                            {
                                RemoveNotListed(listOutputs, node, "MG_ID");
                                configARE.Set();
                            }
                            else
                            {
                                onSendMessageToLog(true, string.Format("Error getting outputs (MG) configuration ({0}).", result));
                            }
                        }
                        break;
                    case SPCFleXMLMethods.REPLY_SILENCE_ALL_BELLS:
                    case SPCFleXMLMethods.REPLY_SET_CLOCK:
                    case SPCFleXMLMethods.REPLY_CLEAR_ALL_ALERTS:
                        // These replies are not checked for errors. Each one raises
                        // UpdateConfiguration with PanelId.
                        UpdateConfiguration(this.PanelId);
                        break;
                    case SPCFleXMLMethods.REPLY_GET_ALERT_STATUS:
                        {
                            string msg = "";

                            // Cleared before parsing, so an empty reply leaves no alerts.
                            _alerts.Clear();

                            foreach (var el in node.Descendants())
                            {
                                // Each element is parsed twice: as an alert message from its XML
                                // text and as an SPCAlert from its attributes. GetOrAdd keeps the
                                // first of two elements with the same UniqueID.
                                SPCAlertMessage alertMessage = SPCAlertMessage.Parse(el.ToString());
                                SPCAlert alert = new SPCAlert();
                                alert.SetProperties(el);
                                alert.AlertMessage = alertMessage;
                                alert.PanelId = this.PanelId;
                                _alerts.GetOrAdd(alert.UniqueID, alert);
                                foreach (var att in el.Attributes())
                                {
                                    msg += att.Name.LocalName + "=" + att.Value + " ; ";
                                }
                                msg += Environment.NewLine;
                            }

                            XMLAlerts = msg;

                            // Released only after both _alerts and XMLAlerts have been rebuilt.
                            this.alertsARE.Set();
                        }
                        break;

                    // An ERROR reply carries one RESULT on the node and is filed under areaInfo,
                    // the area of the last ActArea. An OK reply lists per-area elements, each
                    // filed under its own AREA_ID. Neither path sets configAreaArmedARE.
                    case SPCFleXMLMethods.REPLY_AREA_CHANGE_MODE:
                        if(node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "ERROR")
                        {
                            this.onSendMessageToLog(true, node.ToString());
                        }

                        // The ID > 0 test means an ERROR for area 0, or with no areaInfo yet, is
                        // only logged.
                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "ERROR" && this.areaInfo != null && this.areaInfo.ID > 0)
                        {
                            if(!_areasErrorCommands.ContainsKey(this.areaInfo.ID))
                                _areasErrorCommands.TryAdd(this.areaInfo.ID, int.Parse(node.Attribute("RESULT").Value));
                            else
                                _areasErrorCommands[this.areaInfo.ID] = int.Parse(node.Attribute("RESULT").Value);

                            // A nonzero RESULT logs the node a second time after the log above.
                            if (node.Attribute("RESULT").Value != "0")
                            {
                                this.onSendMessageToLog(true, node.ToString());
                            }
                        }

                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "OK")
                        {
                            foreach (var el in node.Descendants())
                            {
                                if (!_areasErrorCommands.ContainsKey(int.Parse(el.Attribute("AREA_ID").Value)))
                                    _areasErrorCommands.TryAdd(int.Parse(el.Attribute("AREA_ID").Value), int.Parse(el.Attribute("RESULT").Value));
                                else
                                    _areasErrorCommands[int.Parse(el.Attribute("AREA_ID").Value)] = int.Parse(el.Attribute("RESULT").Value);

                                // areaInfo ends up naming the last area listed in the reply.
                                this.areaInfo = new SPCArea();
                                this.areaInfo.ID = int.Parse(el.Attribute("AREA_ID").Value);                                

                                if (el.Attribute("RESULT").Value != "0")
                                {
                                    this.onSendMessageToLog(true, el.ToString());
                                }
                            }
                        }
                        break;
                    case SPCFleXMLMethods.REPLY_MG_CONTROL:
                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "ERROR")
                        {
                            this.onSendMessageToLog(true, node.ToString());
                        }
                        break;
                    // Each listed area replaces its _areasForced entry. configAreaArmedARE is set
                    // even when the reply lists none, so the waiter succeeds with whatever the map
                    // already holds.
                    case SPCFleXMLMethods.REPLY_GET_AREA_CHANGE_MODE_STATUS:
                        var listAreasForced = this._areasForced;

                        foreach (var el in node.Descendants())
                        {
                            SPCAreaConfig config = new SPCAreaConfig();
                            config.SetProperties(el);
                            if (listAreasForced.ContainsKey(config.Id))
                            {
                                ISPCItemData removedArea;
                                listAreasForced.TryRemove(config.Id, out removedArea);
                            }
                            listAreasForced.GetOrAdd(config.Id, config);
                        }

                        this.configAreaArmedARE.Set();
                        break;
                    case SPCFleXMLMethods.REPLY_ALERT_CONTROL:
                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "ERROR")
                        {
                            this.onSendMessageToLog(true, node.ToString());
                        }

                        // Each descendant's nonzero RESULT is logged with the whole element.
                        foreach (var el in node.Descendants())
                        {
                            if (el.Attribute("RESULT").Value != "0")
                            {
                                this.onSendMessageToLog(true, el.ToString());
                            }
                        }
                        break;
                    case SPCFleXMLMethods.REPLY_ZONE_CONTROL:
                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "ERROR")
                        {
                            this.onSendMessageToLog(true, node.ToString());
                        }

                        // A REPLY_ZONE_CONTROL reply is attributed to the last zone set by ActZone. An entry
                        // with the same zone ID is overwritten by the OK loop below.
                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && this.zoneInfo != null && this.zoneInfo.ID > 0)
                        {
                            // The indexer adds or replaces the entry for the zone named by
                            // zoneInfo.
                            this._zoneErrorCommands[this.zoneInfo.ID] = int.Parse(node.Attribute("RESULT").Value);                            
                        }

                        if (node.Attributes().Any(x => x.Name.LocalName == "CMD_RESULT") && node.Attribute("CMD_RESULT").Value == "OK")
                        {
                            foreach (var el in node.Descendants())
                            {
                                this._zoneErrorCommands[int.Parse(el.Attribute("ZONE_ID").Value)] = int.Parse(el.Attribute("RESULT").Value);

                                if (el.Attribute("RESULT").Value != "0")
                                {
                                    this.onSendMessageToLog(true, el.ToString());
                                }
                            }
                        }
                        break;
                    default:
                        // Any other recognised method is logged as an error with the whole node.
                        this.onSendMessageToLog(true, node.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the logger and raised as a log message, and the reply
                // is dropped.
                Logger.LogException(this.GetType(), ex, true);
                this.onSendMessageToLog(true, ex.Message);
            }
        }

        private void _connection_NewConnectionEstablished(FlexCConnection conn, SPCConnectionInfo info, string text)
        {
            // The latest connection from any listener becomes the one all commands use. An earlier
            // connection is replaced without being stopped.
            this._connection = conn;
            Logger.LogDebug(this.GetType(), "[Panel] New connection established: " + text);
            this.onSendMessageToLog(false, "New connection established");

        }

        /// <summary>
        /// Raw byte messages are ignored, and replies are handled from the XML callback instead.
        /// </summary>
        private void _connection_NewMessageReceived(List<byte> bytes)
        {
        }

        private void _connection_NewEventReceived(ISPCNotification spce, string text)
        {
            // Panel events are forwarded unchanged to the notification queue. The text argument is
            // not used.
            messagesToMilestone.Enqueue(spce);
            eventsARE.Set();
        }

        private void _connection_ConnectionConfirmed()
        {
            // Each confirmation first restarts the 60 s watchdog.
            this.ResetTimer();

            if (!this.Connected)
            {
                var ev = new SPCEvent() { EV_ID = (uint)PanelEvents.Panel_Connected, EV_DESC = SPCEventTranslator.GetEventName(SPCState.Panel_Connected) };
                messagesToMilestone.Enqueue(ev);
                eventsARE.Set();
                this.Connected = true;
            }

            // Fires on every confirmation, not just the first, so subscribers see
            // ConnectionEstablished repeatedly until a GetConfig succeeds.
            if(!this.IsConfigured)
                ConnectionEstablished(this.PanelId);
            else
                UpdateConfiguration(this.PanelId);
        }

        /// <summary>
        /// Drops the items that a successful status reply no longer lists.
        /// </summary>
        private static void RemoveNotListed(ConcurrentDictionary<int, ISPCItemData> items, XElement reply, string idAttribute)
        {
            // IDs are read with the explicit int? conversion, so elements without the attribute
            // give null and match no key. Example: a cache with 1, 2 and 3 and a reply listing 1
            // and 3 loses 2.
            var listed = reply.Descendants().Select(el => (int?)el.Attribute(idAttribute)).ToList();
            // ToList takes a snapshot of the keys to remove before any removal.
            foreach (int id in items.Keys.Where(k => !listed.Contains(k)).ToList())
                items.TryRemove(id, out _);
        }

        private void ResetTimer()
        {
            // Stop followed by Start restarts the countdown from a full 60 s.
            this._timerConnection.Stop();
            this._timerConnection.Interval = 60 * 1000;
            this._timerConnection.Start();
        }

        private string GetStringsFromConcurrentDictionary(ConcurrentDictionary<int, ISPCItemData> items)
        {
            // Each line reads "Type.key => name=value name=value " with a trailing space. An empty
            // dictionary gives "", which callers count as success, since only "ERROR" marks
            // failure.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (KeyValuePair<int, ISPCItemData> kvp in items)
            {
                string props = "";
                foreach (var vals in kvp.Value.Properties)
                {
                    props += vals.Key + "=" + vals.Value + " ";
                }
                // Keeps only the short type name after the last dot, e.g.
                // "TORDABEX.SPC.Common.Entities.SPCZoneConfig" with key 4 gives "SPCZoneConfig.4
                // => ...".
                sb.AppendLine($"{kvp.Value.GetType().ToString().Substring(kvp.Value.GetType().ToString().LastIndexOf('.') + 1)}.{kvp.Key} => {props}");
            }
            return sb.ToString();
        }

        public PanelConfiguration GetConfig(bool getAreas = true, bool getZones = true, bool getOutputs = true)
        {
            // Fetches areas, zones and outputs in turn on a task this thread blocks on. Each stage
            // goes through GetConfig(type), whose 3 s reply wait sits inside a 5 s outer wait,
            // followed by a 500 ms pause. A stage runs only if the previous one succeeded or the
            // panel is already configured.
            bool areasOk = false, zonesOk = false, outputsOk = false;
            PanelConfiguration cfg = new PanelConfiguration(PanelId);

            var t = Task.Factory.StartNew(() =>
            {
                if (getAreas)
                {
                    var taskAreas = Task<string>.Run(() => { return GetConfig(SPCItemTypes.Area, "AREA", null); });

                    // The results are copied only on success. Otherwise cfg.Areas is not set by
                    // this method.
                    areasOk = taskAreas.Wait(5000) && taskAreas.Result != "ERROR";

                    if (areasOk)
                    {
                        cfg.Areas = new ConcurrentDictionary<int, ISPCItemData>();
                        foreach (var item in this._areas)
                        {
                            cfg.Areas.GetOrAdd(item.Key, item.Value);
                        }
                    }
                    else
                    {
                        this.onSendMessageToLog(true, "SubTask AREAS did not end properly.");
                    }
                    System.Threading.Thread.Sleep(500);
                }
                // The non-short-circuit | evaluates both operands. While IsConfigured is false, a
                // failed area stage skips zones.
                if (getZones && (IsConfigured | areasOk))
                {
                    var taskZones = Task<string>.Run(() => { return GetConfig(SPCItemTypes.Zone, "ZONE", null); });
                    zonesOk = taskZones.Wait(5000) && taskZones.Result != "ERROR";
                    if (zonesOk)
                    {
                        cfg.Zones = new ConcurrentDictionary<int, ISPCItemData>();
                        foreach (var item in this._zones)
                        {
                            cfg.Zones.GetOrAdd(item.Key, item.Value);
                        }
                    }
                    else
                    {
                        this.onSendMessageToLog(true, "SubTask ZONES did not end properly.");
                    }
                    System.Threading.Thread.Sleep(500);
                }
                // Outputs depend on the zone step in the same way. With getZones false and
                // IsConfigured false, zonesOk stays false and outputs are skipped.
                if (getOutputs && (IsConfigured | zonesOk))
                {
                    var taskOutputs = Task<string>.Run(() => { return GetConfig(SPCItemTypes.Output, "MG", null); });
                    outputsOk = taskOutputs.Wait(5000) && taskOutputs.Result != "ERROR";
                    if (outputsOk)
                    {
                        cfg.Outputs = new ConcurrentDictionary<int, ISPCItemData>();
                        foreach (var item in this._outputs)
                        {
                            cfg.Outputs.GetOrAdd(item.Key, item.Value);
                        }
                    }
                    else
                    {
                        this.onSendMessageToLog(true, "SubTask OUTPUTS did not end properly.");
                    }
                    System.Threading.Thread.Sleep(500);
                }
            });
            // The wait has no timeout, and it lasts about as long as the stages above, each capped
            // near 5.5 s.
            t.Wait();
            t.Dispose();
            if (this.IsConfigured)
            {
                // Once configured, every call reports OnlyUpdateStatus true even if stages failed,
                // and failed collections are simply not filled.
                cfg.OnlyUpdateStatus = true;
                onConfigurationObtained(cfg);
            }
            else
            {
                // The panel counts as configured only when all three stages succeed, so a call
                // with any of the three flags false cannot configure it.
                this.IsConfigured = areasOk & zonesOk & outputsOk;
                if (!IsConfigured)
                {
                    var ErrorCode = SPCReplyErrors.Generic;
                    string CustomTag = "Unknown";
                    // The error reported is the last recorded REPLY_GET_AREA_STATUS code, else REPLY_GET_ZONE_STATUS,
                    // else a generic error with the tag "Unknown".
                    if (_lastErrorByCommand.ContainsKey(SPCFleXMLMethods.REPLY_GET_AREA_STATUS))
                    {
                        ErrorCode = _lastErrorByCommand[SPCFleXMLMethods.REPLY_GET_AREA_STATUS];
                        CustomTag = GetCustomTagFromErrorCode(SPCFleXMLMethods.REPLY_GET_AREA_STATUS, ErrorCode);
                    }
                    else if(_lastErrorByCommand.ContainsKey(SPCFleXMLMethods.REPLY_GET_ZONE_STATUS))
                    {
                        ErrorCode = _lastErrorByCommand[SPCFleXMLMethods.REPLY_GET_ZONE_STATUS];
                        CustomTag = GetCustomTagFromErrorCode(SPCFleXMLMethods.REPLY_GET_ZONE_STATUS, ErrorCode);
                    }                    
                    // The error goes to the same queue as panel events. null is returned without
                    // raising ConfigurationObtained.
                    messagesToMilestone.Enqueue(new SPCErrorNotification() { ErrorCode = (int)ErrorCode, MessageId = "Configuration error", CustomTag = CustomTag });
                    eventsARE.Set();
                    return null;
                }

                cfg.OnlyUpdateStatus = false;
                onConfigurationObtained(cfg);
            }
            return cfg;
        }

        private string GetCustomTagFromErrorCode(SPCFleXMLMethods method, SPCReplyErrors errorCode)
        {
            // Only the code is used: the result is "ERROR: " plus its enum name, e.g. Generic
            // gives "ERROR: Generic".
            return "ERROR: " + errorCode.ToString();           
        }

        private void onConfigurationObtained(PanelConfiguration cfg)
        {
            this.ConfigurationObtained?.Invoke(cfg);
        }

        private void onSendMessageToLog(bool isError, string message)
        {
            SendMessageToLog?.Invoke(isError, message);
        }

        public string GetConfig(SPCItemTypes type, string name, Dictionary<string, string> defaultValues)
        {
            string ret = "";

            string spcCmd = string.Empty;

            // Unknown types return "ERROR" before anything is sent.
            if(type == SPCItemTypes.Area)
                spcCmd = Intrusion.CMD_GET_AREA_STATUS.ToString();
            else if (type == SPCItemTypes.Zone)
                spcCmd = Intrusion.CMD_GET_ZONE_STATUS.ToString();
            else if (type == SPCItemTypes.Output)
                spcCmd = TORDABEX.SPC.FleXML.Commands.Output.CMD_GET_MG_STATUS.ToString();
            else return "ERROR";

            // Uses the management credentials and sends the type's ID attribute as 0, e.g.
            // "AREA_ID" 0. The reply handler treats the items listed in reply as the complete set
            // and prunes the rest.
            FleXMLMessage fxml = new FleXMLMessage(spcCmd, ManagementUser, ManagementPassword);
            fxml.AddCommandAttribute(name + "_ID", 0);
            this._connection.SendCommand(fxml, fxml.User, fxml.Password);

            // Any of the area, zone or MG handlers releases this wait, so requests of different
            // types must not overlap.
            if (!configARE.WaitOne(3000))
            {
                return "ERROR";
            }

            // The text is built from the cache after the handler has updated it, so it reflects
            // this reply.
            switch (type)
            {
                case SPCItemTypes.Area:
                    ret = GetStringsFromConcurrentDictionary(_areas);
                    break;
                case SPCItemTypes.Zone:
                    ret = GetStringsFromConcurrentDictionary(_zones);
                    break;
                case SPCItemTypes.Output:
                    ret = GetStringsFromConcurrentDictionary(_outputs);
                    break;
            }
            return ret;
        }

        public void GetArmForced(int idArea)
        {
            // areasOk is written inside the outer task and read only after t.Wait(), so the wait is
            // what makes its value visible here. The copy built into cfg is local and is not
            // passed on.
            bool areasOk = false;
            
            var t = Task.Factory.StartNew(() =>
            {
                // Runs the status request on a nested task with a 5 s cap, in the same way as one
                // stage of GetConfig.
                var taskAreas = Task<string>.Run(() => { return GetArmForced(SPCItemTypes.Area, idArea, "AREA", null); });

                areasOk = taskAreas.Wait(5000) && taskAreas.Result != "ERROR";

                if(taskAreas != null)
                    taskAreas.Dispose();

                if (areasOk)
                {
                    TORDABEX.SPC.Common.Config.PanelConfiguration cfg = new TORDABEX.SPC.Common.Config.PanelConfiguration(PanelId);
                    cfg.AreasForced = new ConcurrentDictionary<int, ISPCItemData>();
                    foreach (var item in this._areasForced)
                    {
                        cfg.AreasForced.GetOrAdd(item.Key, item.Value);
                    }
                }
                else
                {
                    this.onSendMessageToLog(true, "SubTask AREAS did not end properly.");
                }
                System.Threading.Thread.Sleep(500);
            });
            
            t.Wait();
            t.Dispose();
        }

        /// <summary>
        /// Requests the intrusion status of one area and returns the _areasForced contents as text,
        /// one "Type.key =&gt; props" line per entry. Any type other than Area returns "ERROR"
        /// without sending anything.
        /// </summary>
        public string GetArmForced(SPCItemTypes type, int idArea, string name, Dictionary<string, string> defaultValues)
        {
            string ret = "";

            if (type != SPCItemTypes.Area)
                return "ERROR";

            // ArmForced only marks this as an area command. The status method turns the item value
            // into FullSet, so the request carries AREA_ID=idArea and MODE=(int)FullSet, with the
            // management credentials.
            FleXMLMessage fxml = ConfigureFleXMLMessage(AreaCommands.ArmForced, idArea, "", "", Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS.ToString());

            // When no message is built, nothing is sent but the wait below still runs. It then
            // times out unless a signal is already pending.
            if (fxml != null)
                this._connection.SendCommand(fxml, fxml.User, fxml.Password);

            // configAreaArmedARE is also waited on by ActArea. Only one of the two waiters is
            // released per REPLY_GET_AREA_CHANGE_MODE_STATUS reply.
            if (!configAreaArmedARE.WaitOne(3000))
            {
                return "ERROR";
            }

            switch (type)
            {
                case SPCItemTypes.Area:
                    ret = GetStringsFromConcurrentDictionary(_areasForced);
                    break;
            }

            return ret;
        }

        public PanelAlerts GetAlerts()
        {
            PanelAlerts ret = new PanelAlerts();
            ret.PanelId = this.PanelId;

            // The copy is taken before the request is sent, so ret holds the alerts from the
            // previous reply, not the one awaited below.
            ret.Alerts = new Dictionary<string, SPCAlert>(this._alerts);

            FleXMLMessage fxml = new FleXMLMessage(TORDABEX.SPC.FleXML.Commands.Alerts.CMD_GET_ALERT_STATUS.ToString(), ManagementUser, ManagementPassword);
            // All six attributes are sent with the value 1.
            fxml.AddCommandAttribute("CHECK_ALARMS", 1);
            fxml.AddCommandAttribute("CHECK_ALERTS", 1);
            fxml.AddCommandAttribute("CHECK_ACTUATIONS", 1);
            fxml.AddCommandAttribute("CHECK_FAULTS", 1);
            fxml.AddCommandAttribute("CHECK_BYPASS", 1);
            fxml.AddCommandAttribute("LANGUAGE", 1);

            // Unlike the other senders this allows a null connection. With none, nothing is sent
            // and the wait times out after 3 s.
            this._connection?.SendCommand(fxml, fxml.User, fxml.Password);

            // alertsARE is set by the REPLY_GET_ALERT_STATUS handler after it has rebuilt _alerts. A timeout
            // returns null and does not raise AlertsUpdated.
            if (!this.alertsARE.WaitOne(3000))
            {
                this.onSendMessageToLog(true, "Could not get alerts from panel " + this.PanelId);
                return null;
            }

            // AlertsUpdated receives the copy taken before the request, while _alerts already
            // holds the new reply.
            onAlertsUpdated(ret);

            return ret;
        }

        private void onAlertsUpdated(PanelAlerts ret)
        {
            AlertsUpdated?.Invoke(ret);
        }
    }
}
