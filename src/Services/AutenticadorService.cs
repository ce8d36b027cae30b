/*
 * Checks a registration number against a remote HTTP service with Basic authentication. The
 * constructor builds the client and its credential header once, and ValidateCRM sends one GET per
 * call and reduces the reply to a bool.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralsarex.ZalviDex.Services
{
    public class AutenticadorService
    {
        private const string USERNAME = "<USERNAME>";
        private const string PASSWORD = "<PASSWORD>";

        // The service's address; AUTENTICADOR_URL points it elsewhere (a local stand-in).
        private static string BASE_URL => Environment.GetEnvironmentVariable("AUTENTICADOR_URL") ?? "https://autenticador.example";

        private HttpClient _client;

        public AutenticadorService()
        {
            var authValue = string.Format("{0}:{1}", USERNAME, PASSWORD);
            // The Basic credential is the Base64 of the UTF-8 bytes of "user:password".
            var basicAuthorization = Convert.ToBase64String(Encoding.UTF8.GetBytes(authValue));
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", basicAuthorization);
        }

        public async Task<bool> ValidateCRM(string UF, string CRM)
        {
            try
            {
                // UF and CRM become path segments; for example UF "SP" and CRM "12345" give
                // /CFM/SP/12345, appended to BASE_URL, which is read from the environment on every
                // call.
                var url = string.Format("/CFM/{0}/{1}", UF, CRM);
                var uri = new Uri(BASE_URL + url);
                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var conteudoRetorno = await response.Content.ReadAsStringAsync();
                    var medico = JsonConvert.DeserializeObject<Medico>(conteudoRetorno);
                    // Only Retorno codes 2 and 3 count as valid; any other code or a non-success
                    // status returns false.
                    if(medico.Retorno == 2 || medico.Retorno == 3)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // Network, URI and JSON errors, including a null body that makes medico null, all
                // return false, so callers cannot tell an invalid number from an outage.
                return false;
            }
            
        }
    }
}
