/*
 * Downloads an HLS master playlist from playlistUrl and collects the URI on the line after each
 * #EXT-X-STREAM-INF tag into urls, in file order. BtnVideo then reads these entries by index.
 */
using UnityEngine;
using System.Net;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class M3U8Parse : MonoBehaviour
{
    public string playlistUrl;
    public List<string> urls;
    public string m3u8Content;
    void Start()
    {
    }

    void Update()
    {

    }

    public void Parse()
    {
        WebClient client = new WebClient();
        m3u8Content = client.DownloadString(playlistUrl);

        // The list is cleared rather than recreated; if urls were null, the later Add would throw.
        if (urls != null)
        {
            urls.Clear();
        }

        string[] lines = m3u8Content.Split('\n');

        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if (line.StartsWith("#EXT-X-STREAM-INF"))
            {
                // Commas inside a quoted value, such as a CODECS list, do not split attributes.
                string[] info = Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                // The third attribute's value is used only for the log line.
                string resolution = info[2].Split('=')[1];
                // If a stream tag were the last line, this index would run past the array.
                string url = lines[i + 1].Trim();
                urls.Add(url);
                Debug.Log("Quality: " + resolution + ", URL: " + url);
            }
        }
    }
}
