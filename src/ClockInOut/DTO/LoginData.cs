/*
 * Username, password and remember-me flag of a login request.
 */
namespace ClockInOut.DTO
{
    class LoginData
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }
}
