/*
 * Named codelist whose Content list starts empty rather than null.
 */
using System.Collections.Generic;

namespace ClockInOut.DTO
{
    public class Codelist
    {
        public string Identifier { get; set; }
        public List<GenericCodelistItem> Content { get; set; }

        public Codelist()
        {
            Content = new List<GenericCodelistItem>();
        }
    }
}
