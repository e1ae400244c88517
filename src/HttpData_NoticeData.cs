using System;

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
}
