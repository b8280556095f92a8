using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Attachments in a form and the History tab with its support reports, run on the
    /// device against the hub server, with the incident report trimmed to its title and its files.
    /// </summary>
    public class AttachmentHistoryJobsTests
    {
        /// <summary>Trims the incident report to its title and files, signs in and runs the commands; returns the screen after each.</summary>
        private static string[] SignInAndRun(DeviceHarness harness, params string[] commands)
        {
            string forms = Path.Combine(harness.HubData, "forms.xml");
            XDocument document = XDocument.Load(forms);
            XElement report = document.Root.Elements("MobileForm").First();
            report.Descendants("Component").Elements("DataPoint").Where(d => (string)d.Attribute("Name") != "Title" && (string)d.Attribute("Name") != "Files").Remove();
            report.Descendants("Component").Where(c => !c.Elements("DataPoint").Any()).Remove();
            document.Save(forms);
            return harness.SignInAndRun(commands);
        }

        /// <summary>A baseline JPEG of 16x8 grey pixels: quantisation table, frame, one-code Huffman tables, two empty blocks.</summary>
        private static byte[] Jpeg()
        {
            List<byte> bytes = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0x00, 0x43, 0x00 };
            bytes.AddRange(Enumerable.Repeat((byte)1, 64));
            bytes.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x10, 0x01, 0x01, 0x11, 0x00 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                bytes.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, table, 0x01 });
                bytes.AddRange(new byte[16]);
            }
            bytes.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00, 0x0F, 0xFF, 0xD9 });
            return bytes.ToArray();
        }

        [Fact]
        public async Task AttachmentsComeFromCameraGalleryAndFilesPreviewCanBeRemovedAndReachTheHubWithTheirBytes()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string photo = Path.Combine(harness.Folder, "site.jpg");
            string report = Path.Combine(harness.Folder, "report.pdf");
            File.WriteAllBytes(photo, Jpeg());
            File.WriteAllText(report, "%PDF-1.4\n%%EOF\n");
            string[] s = SignInAndRun(harness, "tap main_nav_button_add", "dialog Report Incident", "type @4 Spill", "tap Photos",
                "permissions deny", "tap Add attachment", "dialog Take a photo", "permissions grant", "tap Add attachment", "dialog Take a photo", "result " + photo,
                "tap Add attachment", "dialog Choose from gallery", "result " + photo, "tap Add attachment", "dialog Choose a file", "result " + report,
                "tap velocity_row_type_attachment_file_name", "back", "tap report.pdf", "back", "tap velocity_row_type_attachment_remove", "tap Submit");
            // A refused permission opens nothing; once granted, the camera writes to the app's file provider.
            Assert.Contains("item 0: Take a photo\n  item 1: Choose from gallery\n  item 2: Choose a file", s[5]);
            Assert.Contains("permission request: CAMERA, READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE (denied)", s[6]);
            Assert.DoesNotContain("dialog:", s[6]);
            Assert.StartsWith("[camera: content://com.prinevan.prinevan.fileprovider/external_files/Pictures/JPEG_", s[9]);
            Assert.Matches("file_name TextView \"JPEG_\\d+_\\d+_\\d+\\.jpg\"", s[10]);
            Assert.StartsWith("[document picker: image/*]", s[12]);
            Assert.Contains("file_name TextView \"site.jpg\"", s[13]);
            Assert.Contains("file_name TextView \"report.pdf\"", s[16]);
            Assert.Contains("dialog: AlertDialog\n  @8 ImageView [bitmap 16x8]", s[17]);
            Assert.Contains("handed out: viewer: content://com.android.externalstorage.documents/document/primary%3ADownload%2Freport.pdf (application/pdf)", s[19]);
            Assert.DoesNotContain("JPEG_", s[21]);
            Assert.StartsWith("[HistoryActivity]", s[22]);
            // The hub holds the two files left, with their bytes, under the record.
            string file = Directory.GetFiles(Path.Combine(harness.HubData, "records", "Incident")).Single(f => Path.GetFileName(f) != "900.json");
            JsonArray files = JsonNode.Parse(File.ReadAllText(file))["Records"]["File"].AsArray();
            Assert.Equal(new[] { "report.pdf", "site.jpg" }, files.Select(f => f["Values"]["Name"].GetValue<string>()).OrderBy(n => n));
            foreach (JsonNode stored in files)
            {
                byte[] sent = File.ReadAllBytes(stored["Values"]["Name"].GetValue<string>() == "site.jpg" ? photo : report);
                Assert.Equal(sent, File.ReadAllBytes(Path.Combine(harness.HubData, "attachments", stored["DataFile"].GetValue<string>())));
            }
        }

        [Fact]
        public async Task HistoryShowsEachRecordsLatestEventRefreshesAsPushesEndAndSendsBothSupportReportsOfAFailedPush()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The hub's title column holds 10 characters, so it refuses a longer title; its pushes take 4 s.
            string models = Path.Combine(harness.HubData, "models.xml");
            File.WriteAllText(models, File.ReadAllText(models).Replace("<ModelField Name=\"Title\" FieldType=\"Text\" ColumnName=\"Title\"/>", "<ModelField Name=\"Title\" FieldType=\"Text\" ColumnName=\"Title\" MaxLength=\"10\"/>"));
            File.WriteAllText(Path.Combine(harness.HubData, "delays.json"), "{\"entityrecord\": 4000}");
            string[] s = SignInAndRun(harness, "tap main_nav_button_add", "dialog Report Incident", "type @4 Trip", "tap Save", "dialog OK", "tap Delete", "dialog Yes",
                "tap main_nav_button_add", "dialog Report Incident", "type @4 Spill", "tap Submit",
                "tap main_nav_button_add", "dialog Report Incident", "type @4 Chemical spill in the yard", "settle 2000", "tap Submit", "settle 30000",
                "tap Chemical spill in the yard", "longpress Spill", "longpress Chemical spill in the yard");
            Assert.Matches("\"Spill\"\n.*\"Uploaded\"(.*\n)*.*\"Trip\"\n.*\"Deleted\"", s[10]);
            // The failed push shows once it ends, on the History already open.
            Assert.Matches("\"Chemical spill in the yard\"\n.*\"Uploaded\"", s[15]);
            Assert.Matches("\"Chemical spill in the yard\"\n.*\"Incident failed to send\"(.*\n)*.*\"Spill\"\n.*\"Uploaded\"", s[16]);
            // Tapping the row lists its events, newest first.
            Assert.Matches("- Incident failed to send\"\n.*- Uploaded\"\n.*- Saved\"", s[17]);
            // The automatic report and the one asked for by the long press on the failed row, each with the record's request.
            JsonNode[] feedback = harness.Received("feedback").Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => JsonNode.Parse(line)).ToArray();
            Assert.Equal(new[] { "Record failed to submit for demo: jdoe", "Record failed to submit for: demo - jdoe [Manually triggered]" }, feedback.Select(f => f["Title"].GetValue<string>()));
            Assert.All(feedback, f => Assert.Equal("TECHNICALSUPPORT", f["Category"].GetValue<string>()));
            Assert.All(feedback, f => Assert.Contains("\"Values\":{\"Title\":\"Chemical spill in the yard\"}", f["Body"].GetValue<string>()));
        }
    }
}
