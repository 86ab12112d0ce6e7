/*
 * One codelist entry, matched by Title and identified by a string Id.
 */
namespace ClockInOut.DTO
{
    public class GenericCodelistItem
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public long? CategoryId { get; set; }
        public string CategoryName { get; set; }
    }
}
