/*
 * An image of a seller's profile; nothing reads its members.
 */
namespace Obsalin
{
    public class OlxUserImages
    {
    }
}
