/*
 * Same shape as the failure type but without a retry flag. It fills adid, message, timestamp and
 * the parsed JSON response from either a string dictionary or a JSON string, and GetJsonResponse
 * writes that dictionary back out as compact JSON through AdjustUtils.
 */
using System.Collections.Generic;

namespace com.adjust.sdk
{
    /// <summary>
    /// Adjust session success class.
    /// </summary>
	public class AdjustSessionSuccess
	{
		public AdjustSessionSuccess() {
		}

		public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap)
		{
            // Return if the map is null.
			if (sessionSuccessDataMap == null) {
				// A null map leaves all properties null.
				return;
			}

			Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
			Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);

			string jsonResponseString = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse);
			// The response is stored in the map as a JSON string and is parsed here. JsonResponse
			// is created only when the result is a JSON object.
			var jsonResponseNode = JSON.Parse (jsonResponseString);
			if (jsonResponseNode != null && jsonResponseNode.AsObject != null) {
				JsonResponse = new Dictionary<string,object> ();
				AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
			}
		}

        public AdjustSessionSuccess(string jsonString)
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

            var jsonResponseNode = jsonNode[AdjustUtils.KeyJsonResponse];
            // A missing or non-object json response leaves JsonResponse null, while the three
            // string fields stay set.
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

		public Dictionary<string, object> JsonResponse { get; set; }

		public void BuildJsonResponseFromString(string jsonResponseString)
		{
            var jsonResponseNode = JSON.Parse(jsonResponseString);
            // Return if the json reponse node is null.
            if (jsonResponseNode == null)
            {
                return;
            }

            // Each successful parse replaces JsonResponse with a new dictionary, dropping any
            // earlier contents.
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
