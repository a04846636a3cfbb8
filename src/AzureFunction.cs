using System.Net.Http.Headers;
using System.Text;

using Newtonsoft.Json;

namespace TextToSpeech
{
    /// <summary>
    /// POSTs a JSON body to a cloud function. Failures come back as return values and are not
    /// thrown to the caller.
    /// </summary>
    public static class AzureFunction
    {

        /// <summary>
        /// Calls the Azure function with transcribed text which it will translate.
        /// </summary>
        /// <param name="url"> full url including https and leading '/api/...ap' to azure function</param>
        /// <param name="data"> audio transcribed text in source language.  Source Speech To Text Azure function will perform transcribing</param>
        /// <param name="subscriptionKey"> AKA code</param>
        /// <returns>Translated to target language</returns>
        public static async Task<string> CallAzureFunction(string url, string data, string subscriptionKey = "")
        {
            // Returns the raw response body on success. Any non-success status or exception
            // returns the literal "ERROR", so callers must check for that string.
            try
            {
                // Data is sent verbatim as the body and must already be JSON text. Null data makes
                // StringContent throw, which is caught and gives "ERROR".
                using (var client = new HttpClient())
                {
                    // Set the request headers
                    client.DefaultRequestHeaders.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));
                    // A key-protected function takes its key (code) in this header.
                    if (!string.IsNullOrEmpty(subscriptionKey))
                        client.DefaultRequestHeaders.Add("x-functions-key", subscriptionKey);

                    // Create the request content
                    var content = new StringContent(data, Encoding.UTF8, "application/json");

                    // Send the POST request and get the response
                    var response = await client.PostAsync(url, content);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                    }
                    return "ERROR";
                }
            }
            catch (Exception)
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// Call function app api for traslation into selected language
        /// </summary>
        /// <param name="url"> full url including https and leading '/api/...ap' to azure function</param>
        /// <param name="data"> json string eg dto aiprompt: {"prompt":"Man, that is some sales patter 
        /// I have not heared since I used to listen to tupac making his rapper friends sound like robots IN the past"
        ///  ,"engine":"text-davinci-003" ,"fromLanguage":"en-EU","toLanguage":"ru-RU"}
        /// </param>
        /// <param name="subscriptionKey"> AKA code</param>
        /// <returns>DtoAIResponse { status, message}</returns>
        public static async Task<DtoAIResponse> CallAzureFunctionTranslate(string url, string data, string subscriptionKey = "")
        {
            // A non-success status returns status "ERROR" with message "Contact Support". Any
            // exception, including a success body that is not valid JSON, returns "ERROR" with the
            // exception message.
            try
            {
                using (var client = new HttpClient())
                {
                    // Set the request headers
                    client.DefaultRequestHeaders.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));
                    // A key-protected function takes its key (code) in this header.
                    if (!string.IsNullOrEmpty(subscriptionKey))
                        client.DefaultRequestHeaders.Add("x-functions-key", subscriptionKey);

                    // Create the request content
                    var content = new StringContent(data, Encoding.UTF8, "application/json");

                    // Send the POST request and get the response
                    var response = await client.PostAsync(url, content);

                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        // console 
                        System.Diagnostics.Debug.WriteLine("Response content:");
                        // Debug.WriteLine is compiled in only for DEBUG builds, so release builds
                        // log nothing here.
                        System.Diagnostics.Debug.WriteLine(responseContent);

                        // Deserialize the string into an object
                        // The result is null when the success body is empty or the JSON literal
                        // null.
                        return JsonConvert.DeserializeObject<DtoAIResponse>(responseContent);
                    }
                    else
                    {
                        // Log the full response content in case of an error
                        var responseContent = await response.Content.ReadAsStringAsync();
                        System.Diagnostics.Debug.WriteLine($"Error. Status code: {response.StatusCode}");
                        System.Diagnostics.Debug.WriteLine("Error response content:");
                        System.Diagnostics.Debug.WriteLine(responseContent);
                    }

                    // return a error response { status, message}
                    {
                        return new DtoAIResponse { status = "ERROR", message = "Contact Support" };
                    }
                }
            }
            catch (Exception ex)
            {
                // Log the error in case of an exception
                System.Diagnostics.Debug.WriteLine($"Error. Message: {ex.Message}");

                return new DtoAIResponse { status = "ERROR", message = ex.Message };
            }
        }
    }
}
