/*
 * Common reply envelope: success flag, result code, message and untyped payload.
 */
namespace ClockInOut.DTO
{
    public class GenericApiResponse
    {
        public bool success { get; set; }
        public int resultCode { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }
}
