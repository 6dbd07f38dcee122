namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>The panel a Panel instance serves.</summary>
    public class SPCPanel
    {
    }

    /// <summary>The area last commanded; an INTRUSION reply without an area id is booked to it.</summary>
    public class SPCArea
    {
        public int ID { get; set; }
    }

    /// <summary>The zone last commanded; a SYSTEM reply is booked to it.</summary>
    public class SPCZone
    {
        public int ID { get; set; }
    }
}
