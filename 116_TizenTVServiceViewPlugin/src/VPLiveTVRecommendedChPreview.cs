/*
 * Extends the image-and-text channel view for recorded (DVR) items, which are detected by an
 * extension is_playable value of "1". For these items the entity's subtitle becomes the main text
 * and its title becomes the secondary text. The secondary line starts hidden, fades in on focus
 * and fades out on unfocus. The main text is faded back in on unfocus. NeedDealWithTitle returns
 * false for these items, and Update sets the flag before base.Update, so that override already
 * matches the new entity while the base refreshes.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPLiveTVRecommendedChPreview : VPHomeImageTextView
    {
        public static readonly string CLASS_ID = "LiveTVRecommendedChPreview";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display Recommended channel in LiveTV. LiveTVRecommendedChPreview is the Subclass of VPAdvancedImageView.\n" +
                "@Required Item : focused_icon, unfosuced_icon\n" +
                "@Extension : isLock, dim extension : is_playable, is_progress, display_from, display_until, display_current";

        /// <summary>
        /// Shared by UpdateView, the focus handlers and NeedDealWithTitle; true only when the
        /// current entity's is_playable is the string "1".
        /// </summary>
        private bool IsDVRContents = false;

        public VPLiveTVRecommendedChPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        new public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPLiveTVRecommendedChPreview(parent, CLASS_ID, instanceId);
        }

        public override void Create(Tizen.TV.FLUX.FluxView myView, Entity entity)
        {
            FSLogger.DebugC($"Create: {ClassID} - {InstanceID}");
            base.Create(myView, entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            // The whole update runs inside a CheckTime scope labelled "UpdateView", which ends
            // when the block is disposed.
            using (new CheckTime("UpdateView"))
            {
                JObject obj = JObject.Parse(entity?.CurrentElement?.UIJson);
                LiveTVDefaultPreviewExtension extension = obj["extension"]?.ToObject<LiveTVDefaultPreviewExtension>();
                // This is a string comparison: "1" sets the flag, while "0", any other text, a
                // missing key or a missing extension all clear it.
                if (extension?.is_playable == "1")
                {
                    IsDVRContents = true;
                }
                else
                {
                    IsDVRContents = false;
                }

                if (IsDVRContents)
                {
                    FSLogger.InfoC("IsDVRContents:%s1 - Swap title and Subtitle to show episode as title", IsDVRContents ? "T" : "F");
                    // The swap happens here: an entity with title "News" and subtitle "Episode 3"
                    // shows "Episode 3" as the main text and "News" as the secondary text. A
                    // missing key gives an empty string.
                    imageTitle = obj["subtitle"]?.ToString() ?? string.Empty;
                    imageSubtitle = obj["title"]?.ToString() ?? string.Empty;

                    // A whitespace-only value blanks the text box, but the field keeps the
                    // whitespace, and the later IsNullOrEmpty checks treat it as present.
                    if (!string.IsNullOrWhiteSpace(imageTitle))
                    {
                        textTile.MainText = imageTitle;
                    }
                    else
                    {
                        textTile.MainText = "";
                    }

                    if (!string.IsNullOrWhiteSpace(imageSubtitle))
                    {
                        textTile.SubText1 = imageSubtitle;
                    }
                    else
                    {
                        textTile.SubText1 = "";
                    }

                    if (!string.IsNullOrEmpty(imageTitle))
                    {
                        textTile.Show();
                    }

                    // The MainText element is made fully visible and SubText1 fully hidden, which
                    // sets the unfocused starting state for the fades below.
                    TextBox Subtitle = textTile.GetElement("MainText") as TextBox;
                    if (Subtitle != null)
                    {
                        Subtitle.Opacity = 1.0f;
                    }

                    TextBox Title = textTile.GetElement("SubText1") as TextBox;
                    if (Title != null)
                    {
                        Title.Opacity = 0.0f;
                    }

                }
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
            base.OnFocused(notifyEvent);

            // For non-DVR items nothing is added here, and the base behaviour alone applies.
            if (IsDVRContents)
            {
                if (!string.IsNullOrEmpty(imageSubtitle))
                {
                    // Clear comes before AnimateTo so that earlier targets on the shared animation
                    // are not replayed.
                    subtitleAni.Clear();
                    subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 1);
                    subtitleAni.Play();
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");
            base.OnUnfocused(selected, notifyEvent);

            if (IsDVRContents)
            {
                if (!string.IsNullOrEmpty(imageTitle))
                {
                    // The tile is shown again before the main text fades back to full opacity.
                    textTile.Show();
                    titleAni.Clear();
                    titleAni.AnimateTo(textTile.GetElement("MainText"), "Opacity", 1);
                    titleAni.Play();
                }

                if (!string.IsNullOrEmpty(imageSubtitle))
                {
                    subtitleAni.Clear();
                    // Fades the secondary line back out, returning it to the hidden state that
                    // UpdateView set.
                    subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 0);
                    subtitleAni.Play();
                }
            }
        }

        /// <summary>
        /// Returns false for DVR items, because their title handling is done in UpdateView here.
        /// </summary>
        protected override bool NeedDealWithTitle()
        {
            return !IsDVRContents;
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
            // This repeats the is_playable test from UpdateView. It runs before base.Update so any
            // use of NeedDealWithTitle during the base refresh sees the new entity's state.
            IsDVRContents = JObject.Parse(entity?.CurrentElement?.UIJson)["extension"]?.ToObject<LiveTVDefaultPreviewExtension>()?.is_playable == "1";
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Maps only is_playable from the extension JSON; every other extension field is ignored.
        /// </summary>
        private class LiveTVDefaultPreviewExtension
        {
            public string is_playable { get; set; }
        }
    }
}
