/*
 * The showroom address of a seller's profile; nothing reads its members.
 */
namespace Obsalin
{
    public class OlxShowroomAddress
    {
    }
}
