namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>The panel a Panel instance serves.</summary>
    public class SPCPanel
    {
    }

    /// <summary>The area last commanded; a REPLY_AREA_CHANGE_MODE reply without an area id is booked to it.</summary>
    public class SPCArea
    {
        public int ID { get; set; }
    }

    /// <summary>The zone last commanded; a REPLY_ZONE_CONTROL reply is booked to it.</summary>
    public class SPCZone
    {
        public int ID { get; set; }
    }
}
