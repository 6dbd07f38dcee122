/*
 * Classifies SPC event ids by numeric range into a source such as zone, area, door, panel or
 * expander, and translates the relevant ones into an SPCState. TryGetStateFromEventId first
 * filters with EventHasToBeConsidered. It then maps zone events after grouping their id to the
 * hundred, and maps area, panel and expander events by their exact id through the matching enums.
 */
namespace TORDABEX.SPC.FlexC
{
    using TORDABEX.SPC.Common;
    using TORDABEX.SPC.Common.Definitions;
    using TORDABEX.SPC.Common.Entities;
    using TORDABEX.Utils;
    using System;

    public enum SPCEventSource
    {
        Panel,
        Area,
        Zone,
        Output,
        Door,
        Unknown,
		Expander,
	}

    public class SPCEventHelper
    {
        /// <summary>
        /// Gets the event source from the event id.
        /// </summary>
        /// <param name="id">The event identifier.</param>
        /// <returns></returns>
        public static SPCEventSource GetEventSource( uint id )
        {
            // Ids that match no range stay Unknown; examples are 3200 (between the door and area
            // ranges), 1950, and anything below 1000.
            SPCEventSource retVal = SPCEventSource.Unknown;

            // Zone events occupy two separate ranges, 1000–1923 and 2100–2107.
            if( id >= 1000 && id <= 1923 )
            {
                retVal = SPCEventSource.Zone;
            }
            else if( id >= 2100 && id <= 2107 )
            {
                retVal = SPCEventSource.Zone;
            }
            else if( id >= 3500 && id <= 3517 )
            {
                retVal = SPCEventSource.Area;
            }
            else if( id >= 3000 && id <= 3016 )
            {
                retVal = SPCEventSource.Door;
            }
            else if (id >= 4000 && (id < 5306 || id > 5307))
            {
                retVal = SPCEventSource.Panel;
            }
            else if ( id >= 5306 && id <= 5307 )
            {
                retVal = SPCEventSource.Expander;
            }

            return retVal;
        }
        
        /// <summary>
        /// Returns true for zone, area, output, panel and expander sources; doors and unclassified
        /// ids return false, so 3005 (a door) is never turned into a state.
        /// </summary>
        public static bool EventHasToBeConsidered( uint eventId )
        {
            var eventSource = SPCEventHelper.GetEventSource(eventId);

            switch( eventSource )
            {
                case SPCEventSource.Zone:
                    return true; 
                case SPCEventSource.Area:
                     return true;
                case SPCEventSource.Output:
                    return true;
                case SPCEventSource.Panel:
                    return true;
                case SPCEventSource.Expander:
                    return true;
                default:
                    return false;
			}
        }

        /// <summary>
        /// Tries to get a <see cref="TORDABEX.SPC.Common.Definitions.SPCState"/> value from the specified entity event identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="state">The state.</param>
        public static bool TryGetStateFromEventId( uint id, out SPCState? state )
        {
            // state starts as null and stays null for any event without a mapping, which makes the
            // method return false.
            state = null;

            if( !SPCEventHelper.EventHasToBeConsidered(id) )
            {
                return false;
            }

            SPCEventSource eventSource = SPCEventHelper.GetEventSource(id);

            switch( eventSource )
            {
                case SPCEventSource.Zone:
                    // Zone ids below 2000 are collapsed to their hundred before lookup, so one
                    // ZoneEvents value covers the whole block; for example, 1523 becomes 1500. Ids
                    // 2100–2107 are looked up unchanged.
                    uint groupedId = SPCEventHelper.GetGroupedId( id, SPCItemTypes.Zone );
                    // When the grouped value is not a defined ZoneEvents member, the case falls
                    // through with state still null.
                    if (Enum.IsDefined(typeof(ZoneEvents), groupedId))
                    {
                        switch ((ZoneEvents)groupedId)
                        {                            
                            // Every End event resets the zone to Zone_Unset, and both isolate and
                            // inhibit begin events map to Zone_Bypass.
                            case ZoneEvents.Z_Alarm_Begin: state = SPCState.Zone_Alarm; break;
                            case ZoneEvents.Z_Alarm_End: state = SPCState.Zone_Unset; break;
                            case ZoneEvents.Z_Open_Begin: state = SPCState.Zone_Open; break;
                            case ZoneEvents.Z_Open_End: state = SPCState.Zone_Unset; break;
                            case ZoneEvents.Z_Trouble_Begin: state = SPCState.Zone_Trouble; break;
                            case ZoneEvents.Z_Trouble_End: state = SPCState.Zone_Unset; break;
                            case ZoneEvents.Z_Tamper_Begin: state = SPCState.Zone_Tamper; break;
                            case ZoneEvents.Z_Tamper_End: state = SPCState.Zone_Unset; break;
                            case ZoneEvents.Z_Isolate_Begin: state = SPCState.Zone_Bypass; break;
                            case ZoneEvents.Z_Isolate_End: state = SPCState.Zone_Unset; break;
                            case ZoneEvents.Z_Inhibit_Begin: state = SPCState.Zone_Bypass; break;
                            case ZoneEvents.Z_Inhibit_End: state = SPCState.Zone_Unset; break;
						}
                    }
                    break;
                case SPCEventSource.Area:
                    // Area ids are matched exactly, without GetGroupedId, so only ids that are
                    // themselves AreaEvent values produce a state.
                    if (Enum.IsDefined(typeof(AreaEvent), id))
                    {
                        switch ((AreaEvent)id)
                        {
                            case AreaEvent.Area_SetA: state = SPCState.Area_PartSetA; break;
                            case AreaEvent.Area_SetB: state = SPCState.Area_PartSetB; break;
                            case AreaEvent.Area_SetFull: state = SPCState.Area_FullSet; break;
                            case AreaEvent.Area_Unset: state = SPCState.Area_Unset; break;
                            case AreaEvent.Area_AlarmConfirmed: state = SPCState.Area_Alarmed; break;
						}
                    }
                    break;
                case SPCEventSource.Panel:
                    if (Enum.IsDefined(typeof(PanelEvents), id))
                    {
                        switch ((PanelEvents)id)
                        {
                            // Only disconnect, connect and forced-arm panel events map to a state;
                            // other panel ids return false.
                            case PanelEvents.Panel_Disconnected: state = SPCState.Panel_Disconnected; break;
                            case PanelEvents.Panel_Connected: state = SPCState.Panel_Connected; break;
                            case PanelEvents.Panel_ArmForced: state = SPCState.Panel_ArmForced; break;
                        }
                    }
                    break;
                case SPCEventSource.Expander:
                    if (Enum.IsDefined(typeof(ExpanderEvents), id))
                    {
                        switch ((ExpanderEvents)id)
                        {
                            // A disconnected expander is reported as Expander_Unknown and a
                            // connected one as Expander_Idle.
                            case ExpanderEvents.Expander_Disconnected: state = SPCState.Expander_Unknown; break;
                            case ExpanderEvents.Expander_Connected: state = SPCState.Expander_Idle; break;
                        }
                    }
                    break;
                default:
                    // Sources without a branch here are logged and rejected.
                    Logger.LogInfo(typeof(SPCEventSource), string.Format("[SPCMonitor EventSource]: Event {0} for {1} not associated to a Milestone Event", id, eventSource));
                    return false;
            }

            if( state.HasValue )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the grouped event identifier depending on source using rules.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns></returns>
        private static uint GetGroupedId( uint id, SPCItemTypes itemType )
		{
            // Area ids 3505–3508 are shifted down by 4, so 3506 becomes 3502. Zone ids below 2000
            // are truncated to the hundred, so 1923 becomes 1900. Output ids and any other item
            // type are returned unchanged.
            switch( itemType )
            {    
                case SPCItemTypes.Area:
                    if( id >= 3505 && id <= 3508 )
                    {
                        return id - 4;
                    }
                    return id;
                case SPCItemTypes.Zone:
                    if( id < 2000 ) // input related events grouping
                    {
                        return ( id / 100 ) * 100;
                    }
                    return id;
                case SPCItemTypes.Output:
                    return id;
            }
            return id;
        }
    }
}
