namespace Obsalin
{
    // A listing whose contact details are still to be collected.
    public class LeadTarget
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string ExtId { get; set; }
    }

    // A listing with the contact details collected for it.
    public class Lead
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Category { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Address { get; set; }
        public string ExtId { get; set; }
        public int Progres { get; set; }
    }

    // The widths of the lead grid's columns.
    public class TabResult
    {
        public int Name { get; set; }
        public int Phone { get; set; }
        public int City { get; set; }
        public int Address { get; set; }
        public int State { get; set; }
    }
}
