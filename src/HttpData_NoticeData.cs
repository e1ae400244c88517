using System;
using System.Globalization;

/// <summary>
/// One notice: its period (UTC), the link it opens, and the image or text file it shows
/// (a notice_file_name containing ".txt" is a text notice).
/// </summary>
public class HttpData_NoticeData
{
	public int id;
	public DateTime start_date;
	public DateTime end_date;
	public string linked_url = string.Empty;
	public string image_url;
	public string notice_file_name = string.Empty;

	/// <summary>
	/// One entry of the server's notice list; dates are UTC ("2030-01-31"), a missing one is DateTime.MinValue.
	/// </summary>
	public HttpData_NoticeData(LitJson.JsonData json)
	{
		id = JsonIO.getIntValue(json, "id");
		DateTimeStyles utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
		DateTime.TryParse(JsonIO.getStringValue(json, "start_date"), CultureInfo.InvariantCulture, utc, out start_date);
		DateTime.TryParse(JsonIO.getStringValue(json, "end_date"), CultureInfo.InvariantCulture, utc, out end_date);
		linked_url = JsonIO.getStringValue(json, "linked_url");
		image_url = JsonIO.getStringValue(json, "image_url", null);
		notice_file_name = JsonIO.getStringValue(json, "notice_file_name");
	}
}
