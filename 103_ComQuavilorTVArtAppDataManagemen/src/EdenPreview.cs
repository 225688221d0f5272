/*
 * Plain holder for one preview entry, pairing a section's title, id and order with a content id, a
 * preview URL and a local path. The order fields are strings, so under plain string comparison
 * "10" sorts before "9".
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class EdenPreview
    {
        public EdenPreview()
        {

        }

        public string ID { get; set; }

        public string SectionTitle { get; set; }

        public string SectionID { get; set; }

        public string SectionOrder { get; set; }

        public string ContentID { get; set; }

        public string ContentPreviewURL { get; set; }

        public string ContentPreviewPath { get; set; }

        public string ContentOrder { get; set; }
    }
}
