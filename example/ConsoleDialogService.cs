// The example host's dialogs: a console stand-in for the editor's sign-in and progress dialogs.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models;

namespace TELTATRO.Example
{
    public class ConsoleDialogService : IDialogService
    {
        private readonly string mApiUrl;
        private readonly TextReader mInput;
        private readonly TextWriter mOutput;

        public ConsoleDialogService(string apiUrl, TextReader input, TextWriter output)
        {
            mApiUrl = apiUrl;
            mInput = input;
            mOutput = output;
        }

        /// <summary>
        /// Asks for a user name and password and returns the session the API's /token grants;
        /// Success is false on an empty answer or a refused sign-in.
        /// </summary>
        public DialogServiceResult<CloudLoginResult> ShowLoginDialog()
        {
            mOutput.Write("User name: ");
            var user = mInput.ReadLine();
            if (string.IsNullOrEmpty(user))
            {
                return new DialogServiceResult<CloudLoginResult> { Success = false };
            }

            mOutput.Write("Password: ");
            var password = mInput.ReadLine() ?? string.Empty;
            var form = $"grant_type=password&username={Uri.EscapeDataString(user)}&password={Uri.EscapeDataString(password)}";
            using (var client = new HttpClient())
            using (var response = client.PostAsync(mApiUrl.TrimEnd('/') + "/token", new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result)
            {
                var body = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    mOutput.WriteLine(body);
                    return new DialogServiceResult<CloudLoginResult> { Success = false };
                }

                var session = JsonConvert.DeserializeObject<CloudAuthSession>(body);
                return new DialogServiceResult<CloudLoginResult> { Success = true, Value = new CloudLoginResult { AuthSession = session, ApiUrl = mApiUrl } };
            }
        }

        /// <summary>
        /// Runs the work and waits for it.
        /// </summary>
        public void ShowProgressDialog(Func<Task> work)
        {
            Task.Run(work).Wait();
        }
    }
}
