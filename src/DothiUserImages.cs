/*
 * Two empty classes that hold no data and have no behavior.
 */
namespace Obsalin
{
    public class DothiUserImages
    {
    }

    public class DothiShowroomAddress
    {
    }
}
