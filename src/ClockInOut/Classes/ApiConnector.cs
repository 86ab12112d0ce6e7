using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ClockInClient.Win.Classes;
using ClockInOut.DTO;
using Newtonsoft.Json;
using Plugin.SimpleLogger;

namespace ClockInOut.Classes
{
    /// <summary>
    /// Calls the web API: POST {serverUrl}/api/{action} with a JSON body. One web client per
    /// connector keeps the session cookie from Login for every later call.
    /// </summary>
    public class ApiConnector
    {
        private readonly string serverUrl;
        private readonly string username;
        private readonly string password;
        private readonly CookieAwareWebclient client = new CookieAwareWebclient();
        private bool loggedIn = false;

        public ApiConnector(string serverUrl, string username, string password)
        {
            this.serverUrl = serverUrl.TrimEnd('/');
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Network and HTTP errors surface as WebException.
        /// </summary>
        private async Task<T> Post<T>(string action, object data) where T : GenericApiResponse
        {
            string body = JsonConvert.SerializeObject(data);
            string response = await Task.Run(() => client.PostData($"{serverUrl}/api/{action}", body));
            return JsonConvert.DeserializeObject<T>(response);
        }

        /// <summary>
        /// Logs in first when there is no session yet.
        /// </summary>
        private async Task<T> Call<T>(string action, object data) where T : GenericApiResponse
        {
            if (!loggedIn && !await Login())
                throw new Exception("Login failed.");
            return await Post<T>(action, data);
        }

        private static T Succeeded<T>(T response) where T : GenericApiResponse
        {
            if (!response.success)
                throw new Exception(response.msg);
            return response;
        }

        public async Task<bool> Login()
        {
            LoginResponse response = await Post<LoginResponse>("Login", new LoginData { Username = username, Password = password, RememberMe = false });
            loggedIn = response.success;
            return loggedIn;
        }

        public async void Logout()
        {
            try
            {
                await Post<GenericApiResponse>("Logout", null);
            }
            catch (Exception ex)
            {
                CrossSimpleLogger.Current.Error("Logout", ex);
            }
            loggedIn = false;
        }

        /// <summary>
        /// Returns null when the server knows no employee with that number.
        /// </summary>
        public async Task<EmployeeClockIn> SubmitEmployeeNumber(string employeeNumber)
        {
            return (await Call<SubmitEmployeeNumberResponse>("SubmitEmployeeNumber", new { EmployeeNumber = employeeNumber })).data;
        }

        /// <summary>
        /// Throws when the server did not save the time sheet.
        /// </summary>
        public async Task<TimeSheet> SubmitTimeSheet(TimeSheet timeSheet)
        {
            return Succeeded(await Call<SubmitTimeSheetResponse>("SetTimeSheet", timeSheet)).data;
        }

        public async Task<TimeSheetPhoto> SubmitTimeSheetPhoto(TimeSheetPhoto photo)
        {
            return Succeeded(await Call<SubmitTimeSheetPhotoResponse>("SetTimeSheetPhoto", photo)).data;
        }

        public async Task<List<Codelist>> GetCodelists()
        {
            return Succeeded(await Call<GetCodelistsResponse>("GetCodelists", null)).data;
        }

        public async Task<bool> SubmitLog(string log)
        {
            return (await Call<GenericApiResponse>("SubmitLog", new { Log = log })).success;
        }
    }
}
