/*
 * Fetches one fixed product, identified by EAN_DO_PRODUTO, from a remote HTTP service. The
 * constructor sets the JWT authorization and Origin headers once, and GetProduct returns the
 * deserialized data or null.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ralsarex.ZalviDex.Services
{
    public class ProductService
    {
        private const string TOKEN = "<JWT_TOKEN>";
        private const string EAN_DO_PRODUTO = "7891106914178";
        // The service's address; PRODUCT_URL points it elsewhere (a local stand-in).
        private static string BASE_URL => Environment.GetEnvironmentVariable("PRODUCT_URL") ?? "https://locatestore.intellibrand.ai/product/";

        private HttpClient _client;

        public ProductService()
        {
            _client = new HttpClient();
            // The scheme is the literal "JWT", so the request carries "Authorization: JWT"
            // followed by the token.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("JWT", TOKEN);
            _client.DefaultRequestHeaders.Add("Origin", "com.ralsarex.ph.zalvidex");
        }

        public async Task<Product> GetProduct()
        {
            try
            {
                // The EAN is appended directly to BASE_URL, so the base address must end with a
                // slash.
                var uri = new Uri(BASE_URL + EAN_DO_PRODUTO);
                var response = await _client.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var conteudoRetorno = await response.Content.ReadAsStringAsync();
                    var productResponse = JsonConvert.DeserializeObject<ProductResponse>(conteudoRetorno);
                    // Success needs both an HTTP success status and a Status of 200 inside the
                    // JSON body.
                    if (productResponse.Status == 200)
                    {
                        return productResponse.Data;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                // Any failure, including network errors and bad JSON, returns null, the same as an
                // unsuccessful response.
                return null;
            }
        }
    }
}
