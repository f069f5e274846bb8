/*
 * One ad found on a search page, with the seller whose profile the run reads next.
 */
namespace Obsalin
{
    public class LeadTarget
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
    }
}
