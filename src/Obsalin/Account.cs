/*
 * The host's account that one plug-in works for.
 */
namespace Obsalin
{
    public class Account
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
