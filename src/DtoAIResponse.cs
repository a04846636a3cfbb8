/*
 * Plain data holder for a response: a status, starting, incurred and current balance amounts,
 * converted text and a message, with no logic.
 */
using System.Text.Json;

namespace TextToSpeech
{
    public class DtoAIResponse
    {
        public string status { get; set; }
        public decimal startBalance { get; set; }
        public decimal costIncurred { get; set; }
        public decimal currentBalance { get; set; }
        public string convertedTxt { get; set; }
        public string message { get; set; }
    }
}
