namespace Obsalin
{
    public class DothiUser
    {
        public DothiUser data { get; set; }
        public DothiUser()
        {
        }
    }
}
