using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Com.Quavilor.TV.ArtApp.DataManagement;
using OpenCvSharp;
using StubHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The art app's data layer (103) as its UI starts it: a run root holding the app's default
    /// data (res/data/default_json) and its mat textures, a frame TV, the data initialised once.
    /// </summary>
    public class ArtDataFixture
    {
        class ArtApp : Tizen.Applications.Application
        {
        }

        public string Root { get; }

        public ArtDataFixture()
        {
            Root = Run.NewRoot();
            Host.Root = Root;
            Host.AppId = "org.tizen.art-app";
            lock (Host.Settings)
            {
                Host.Settings["com.quavilor/featureconf/frame_tv"] = "true";
            }
            Native.Install(AppContext.BaseDirectory);
            Host.EnsureRoot();
            Directory.CreateDirectory(Path.Combine(Root, "res/data/default_json"));
            File.WriteAllText(Path.Combine(Root, "res/data/default_json/Frame_23_0001.json"), @"{
 ""category"": [ { ""CategoryID"": ""SAM21_C0001"", ""ParentID"": ""ROOT"", ""CategoryType"": ""C_SAM_CATEGORY"", ""Name"": ""Free"", ""EnglishName"": ""Free"", ""Version"": ""1"", ""CategoryOrder"": ""1"", ""Deleted"": ""0"" } ],
 ""contentList"": [ { ""CategoryID"": ""SAM21_C0001"", ""ParentID"": ""ROOT"", ""CategoryType"": ""C_SAM_CATEGORY"", ""ContentID"": ""SAM-F0001"", ""ContentOrder"": ""1"", ""CategoryVersion"": ""1"" } ],
 ""content"": [ { ""ContentID"": ""SAM-F0001"", ""FileType"": ""jpg"", ""FileSize"": ""100"", ""DefaultLandscapeMat"": ""none"", ""Deleted"": ""0"", ""ContentVersion"": ""1"", ""ArtworkTitle"": ""Lake"", ""PreInstalled"": ""1"", ""ContentType"": ""0"", ""ImageWidth"": ""3840"", ""ImageHeight"": ""2160"" } ]
}");
            new ArtApp();
            Tizen.Applications.TizenSynchronizationContext.Initialize();
            CommandTask.Initialize();
            Tizen.TV.Service.CoBA.Common.DB.Initialize("org.tizen.art-app", Tizen.Applications.Application.Current.DirectoryInfo);
            Assert.True(DataAPI.InitializeData());
        }

        /// <summary>A picture the USB copier left in the photo folder, made into a my-photo content.</summary>
        public string ImportUsbPicture(string name, int width, int height, DateTime? written = null)
        {
            Directory.CreateDirectory(Config.Path.MyPhotoDirectory);
            using (var picture = new Mat(height, width, MatType.CV_8UC3, new Scalar(30, 120, 200)))
            {
                Cv2.ImWrite(Config.Path.MyPhotoDirectory + name, picture);
            }
            if (written != null)
            {
                File.SetLastWriteTime(Config.Path.MyPhotoDirectory + name, written.Value);
            }
            DataAPI.GetContentList(out List<string> before, ContentDefine.CategoryID.MyPhotos);
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUSBSaveImageCommand());
            for (int i = 0; i < 100; i++)
            {
                DataAPI.GetContentList(out List<string> now, ContentDefine.CategoryID.MyPhotos);
                string added = now?.Find(id => before == null || !before.Contains(id));
                if (added != null && DataAPI.GetContentItem(out Content content, added) && content.ContentType != ContentDefine.ContentType.Progressing)
                {
                    return added;
                }
                Thread.Sleep(100);
            }
            return null;
        }
    }

    [CollectionDefinition("ArtData", DisableParallelization = true)]
    public class ArtDataCollection : ICollectionFixture<ArtDataFixture>
    {
    }

    [Collection("ArtData")]
    public class ArtDataTests
    {
        readonly ArtDataFixture art;

        public ArtDataTests(ArtDataFixture art)
        {
            this.art = art;
        }

        // Browse: a fresh content DB is built from the default data of the TV's kind; the grid asks
        // it for the categories under ROOT and each category's artworks.
        [Fact]
        public void TheDefaultDataGivesTheCollectionsAndTheirArtworks()
        {
            Assert.True(DataAPI.GetCategoryList(out List<Category> categories, "ROOT"));
            Assert.Contains(categories, c => c.CategoryID == "SAM21_C0001" && c.CategoryName == "Free");
            Assert.True(DataAPI.GetContentList(out List<string> artworks, "SAM21_C0001"));
            Assert.Equal(new List<string> { "SAM-F0001" }, artworks);
        }

        // image_copied: each picture the copier left becomes a my-photo (MY_Fnnnn) with a thumbnail
        // and its measured size; the mattes offered depend on that size (a full-HD picture is too
        // small for the no-mat and modern styles of a 4K frame).
        [Fact]
        public void CopiedPicturesBecomeMyPhotosWithTheMattesTheirSizeAllows()
        {
            string id = art.ImportUsbPicture("holiday.jpg", 1920, 1080);

            Assert.Matches("^MY_F[0-9]{4}$", id);
            Assert.True(DataAPI.GetContentItem(out Content photo, id));
            Assert.Equal(ContentDefine.ContentType.USB, photo.ContentType);
            Assert.Equal((1920u, 1080u), (photo.ImageWidth, photo.ImageHeight));
            Assert.True(File.Exists(photo.SmallThumbnailPath));
            var mattes = new List<MatteType>();
            Assert.True(DataAPI.GetSupportMatteTypeList(photo, ref mattes));
            Assert.Equal(new List<MatteType> { MatteType.Flexible, MatteType.Shadowbox }, mattes);
        }

        // image_copied: a picture is dated by its file's time on a 24-hour clock, so one written
        // in the afternoon is not dated (and sorted) twelve hours earlier.
        [Fact]
        public void ACopiedPictureWrittenInTheAfternoonKeepsItsTime()
        {
            string id = art.ImportUsbPicture("afternoon.jpg", 1920, 1080, new DateTime(2024, 5, 6, 14, 30, 0));

            Assert.True(DataAPI.GetContentItem(out Content photo, id));
            Assert.Equal("2024:05:06 14:30:00", photo.ImagePhotoDate);
        }

        // Show an artwork: the user's own picture is composed into the full-screen image and kept
        // as the last artwork shown (what art mode shows at boot); a store artwork, whose keys the
        // TV does not have here, is refused.
        [Fact]
        public void AnOwnPictureIsShownAndKeptButAProtectedArtworkIsRefused()
        {
            string id = art.ImportUsbPicture("garden.jpg", 3840, 2160);
            Assert.True(DataAPI.GetContentItem(out Content photo, id));
            photo.MatteType = "none";
            DataAPI.GetCategoryItem(out Category myPhotos, ContentDefine.CategoryID.MyPhotos);
            var request = new RequestFullScreen(myPhotos, photo, FullScreenRequester.mobile, RequestFullScreenType.Full, photo.ImagePath);
            new DataSetFullScreenCommand(request, null).Execute();

            Assert.Equal(ErrorDefine.ErrorType.None, request.ErrorType);
            Assert.Equal(Config.Path.Fullscreen, request.Path);
            using (var shown = Cv2.ImRead(request.Path))
            {
                Assert.Equal((3840, 2160), (shown.Width, shown.Height));
            }
            Assert.True(DataAPI.GetFullScreenInfo(out SaveFullScreen last));
            Assert.Equal(id, last.Content.ContentID);

            Assert.True(DataAPI.GetContentItem(out Content store, "SAM-F0001"));
            var refused = new RequestFullScreen(null, store, FullScreenRequester.mobile, RequestFullScreenType.Full, store.ImagePath);
            new DataSetFullScreenCommand(refused, null).Execute();
            Assert.NotEqual(ErrorDefine.ErrorType.None, refused.ErrorType);
        }

        // An uneditable screen (the deep link's mode) is kept as the last content type, which the
        // app's boot reads to show that screen again.
        [Fact]
        public void AnUneditableScreenIsKeptAsTheLastContentType()
        {
            VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", "frame");
            string id = art.ImportUsbPicture("notice.jpg", 3840, 2160);
            Assert.True(DataAPI.GetContentItem(out Content photo, id));
            var uneditable = new Dictionary<string, string> { { "mode", "uneditable" } };
            var request = new RequestFullScreen(null, photo, FullScreenRequester.mobile, RequestFullScreenType.Full, photo.ImagePath, uneditable);
            new DataSetFullScreenCommand(request, null).Execute();

            VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out string last);
            Assert.Equal("uneditable", last);
        }

        // Slideshow settings: a stored interval counts only when it is one of the offered
        // durations; anything else is the model's default (3 minutes on a 16 GB frame).
        [Fact]
        public void ASlideshowIntervalThatIsNotOfferedFallsBackToTheDefault()
        {
            PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtSlideShowInterval, "3600");
            DataAPI.GetSlideShowInterval(out int offered);
            PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtSlideShowInterval, "1234");
            DataAPI.GetSlideShowInterval(out int notOffered);

            Assert.Equal((3600, 180), (offered, notOffered));
        }
    }
}
