/*
 * Wraps one DothiUserData under data, which stays null until assigned.
 */
namespace Obsalin
{
    public class DothiUser
    {
        public DothiUserData data { get; set; }
        public DothiUser()
        {
        }
    }
}
