/*
 * Because data uses new rather than override, code holding a GenericApiResponse reference sees the
 * base object property, not this codelist list.
 */
using System.Collections.Generic;

namespace ClockInOut.DTO
{
    class GetCodelistsResponse : GenericApiResponse
    {
        public new List<Codelist> data { get; set; }
    }
}
