/*
 * Parses a server response with LitJson and reads six header fields into locals; each explicit
 * cast needs that field to hold the matching JSON type.
 */
using UnityEngine;
using LitJson;

namespace Cute {
  public static class JsonAnalyser {
    public static void Analyse(string ResponseData) {
      JsonData responseJson = JsonMapper.ToObject(ResponseData);
      int result_code = (int)responseJson["result_code"];

      int resource_version = (int)responseJson["resource_version"];
      string parameter_version = (string)responseJson["parameter_version"];
      int servertime = (int)responseJson["servertime"];
      int viewer_id = (int)responseJson["viewer_id"];
      string udid = (string)responseJson["udid"];
    }
  }
}
