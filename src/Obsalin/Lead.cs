/*
 * One collected seller: who it is, the phone kept for it, and the ad it was last seen in.
 */
namespace Obsalin
{
    public class Lead
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
    }
}
