/*
 * Holds the details of a failed Adjust session report and fills them from either a string
 * dictionary or a JSON string. Both constructors copy adid, message, timestamp and the retry flag.
 * They then parse the nested JSON response into JsonResponse through AdjustUtils, leaving it null
 * when that part is missing or not an object. GetJsonResponse turns the dictionary back into
 * compact JSON.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    /// <summary>
    /// Adjust session failure class.
    /// </summary>
	public class AdjustSessionFailure
	{
		public AdjustSessionFailure() {}

		public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap)
		{
            // Return if the map is null.
			if (sessionFailureDataMap == null) {
				// A null map leaves every property at its default: null strings, WillRetry false
				// and no JsonResponse.
				return;
			}

			Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
			Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

			bool willRetry = false;
			// WillRetry stays false unless the stored text parses as a boolean,
			// case-insensitively, such as "true" or "False"; any other text is ignored without an
			// exception.
			if (bool.TryParse(AdjustUtils.TryGetValue (sessionFailureDataMap, AdjustUtils.KeyWillRetry), out willRetry)) {
				WillRetry = willRetry;
			}

			string jsonResponseString = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse);
			// The response is stored in the map as a JSON string and is parsed here into nodes.
			var jsonResponseNode = JSON.Parse(jsonResponseString);
			if (jsonResponseNode != null && jsonResponseNode.AsObject != null) {
				JsonResponse = new Dictionary<string, object> ();
				AdjustUtils.WriteJsonResponseDictionary (jsonResponseNode.AsObject, JsonResponse);
			}
		}

        public AdjustSessionFailure(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);

            // Return if the json node is null.
            if (jsonNode == null)
            {
                return;
            }

            Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean returns false for a null string but throws FormatException for
            // text other than true or false, unlike the TryParse path in the dictionary
            // constructor.
            WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyWillRetry));

            var jsonResponseNode = jsonNode[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null)
            {
                return;
            }
            if (jsonResponseNode.AsObject == null)
            {
                return;
            }
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
        }

        public string Adid { get; set; }
		public string Message { get; set; }
		public string Timestamp { get; set; }
		public bool WillRetry { get; set; }

		public Dictionary<string, object> JsonResponse { get; set; }

		public void BuildJsonResponseFromString(string jsonResponseString)
		{
            var jsonResponseNode = JSON.Parse(jsonResponseString);
            // Return if the json reponse node is null.
            if (jsonResponseNode == null)
            {
                return;
            }

            // Here only the parsed node is checked for null, and each successful parse replaces
            // JsonResponse with a new dictionary.
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
        }

		public string GetJsonResponse() {
			// JsonResponse is null when no object response was parsed; the compact text comes from
			// AdjustUtils.
			return AdjustUtils.GetJsonResponseCompact (JsonResponse);
		}
	}
}
