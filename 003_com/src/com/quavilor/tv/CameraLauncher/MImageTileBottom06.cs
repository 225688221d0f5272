/*
 * Tile built from a preset whose elements are looked up once in the constructor: an upper
 * component, a rounded image, title and subtitle text boxes and a text layout. Gaining focus plays
 * a scale-up of the upper component to 1.3 with an elastic curve and shows both texts. Losing
 * focus hides them and plays a scale back to 1.0. FootTileLayout reads mTitleText and
 * mSubTitleText to build spoken text. Destroy releases the preset elements one by one, from the
 * texts through to the root layout.
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CameraLauncher
{
    public class MImageTileBottom06 : ItemTileBasic
    {
        private FluxAnimation focusInAnimationPlayer = new FluxAnimation();
        private FluxAnimation focusOutAnimationPlayer = new FluxAnimation();

        /// <summary>
        /// False on every new instance, so the element lookup below runs once per tile.
        /// </summary>
        bool mInitDone = false;

        Layout mRootlayout = null;
        public Component mUpComponent = null;
        public RoundedCard mMainImage = null;
        public TextBox mTitleText = null;
        public TextBox mSubTitleText = null;
        bool mFocused = false;

        public ComponentBase mTextLayout = null;

        public MImageTileBottom06(string preset = "MImageTileBottom06Preset") : base(preset)
        {

            if (!mInitDone)
            {
                mInitDone = true;
                /* get preset components */
                Focusable = true;

                // The "as" casts give null when an element is missing or of another type, which is
                // why the text boxes are null-checked later.
                mRootlayout = GetElement(MImageTileBottom06Preset.ROOT_LAYOUT) as Layout;
                mUpComponent = GetElement(MImageTileBottom06Preset.UP_LAYOUT) as Component;
                mMainImage = GetElement(MImageTileBottom06Preset.MAIN_IMAGE) as RoundedCard;

                mTitleText = GetElement(MImageTileBottom06Preset.MAIN_TEXT) as TextBox;
                mSubTitleText = GetElement(MImageTileBottom06Preset.SUB_TEXT) as TextBox;

                mTextLayout = GetElement(MImageTileBottom06Preset.TEXT_LAYOUT);

            }

            // Only the title scrolls automatically when its text is too long; the subtitle does
            // not.
            if (null != mTitleText)
                mTitleText.EnableAutoScroll = true;

            // Both animations are set up once here with arguments 0 and 500, and replayed on every
            // focus change.
            focusInAnimationPlayer.AnimateTo(mUpComponent, "Scale", new Vector3(1.3f, 1.3f, 1.0f), 0, 500, Constants.ALPHAFUNCTION_ELASTIC);
            focusOutAnimationPlayer.AnimateTo(mUpComponent, "Scale", new Vector3(1.0f, 1.0f, 1.0f), 0, 500, Constants.ALPHAFUNCTION_FOCUS_OUT);
        }

        override public void OnFocusGained()
        {
            Log.Info("CameraLauncher", "OnFocusGained");
            base.OnFocusGained();
            mFocused = true;
            // Stopping first restarts the scale-up from the beginning if focus returns while it is
            // still running.
            focusInAnimationPlayer.Stop();
            focusInAnimationPlayer.Play();

            mTitleText.Show();
            mSubTitleText.Show();
        }

        public void Destroy()
        {
            // Elements are destroyed from the texts and image up through their layouts to the
            // root, so each child is released before the container that holds it.
            View view = GetElement(MImageTileBottom06Preset.SUB_TEXT);
            Utils.DestroyView<View>(ref view);

            View val = GetElement(MImageTileBottom06Preset.MAIN_TEXT);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.MAIN_IMAGE);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.IMAGE_LAYOUT);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.UIPLATE);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.UIPLATE_LAYOUT);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.TEXT_LAYOUT);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.UP_LAYOUT);
            Utils.DestroyView<View>(ref val);

            val = GetElement(MImageTileBottom06Preset.ROOT_LAYOUT);
            Utils.DestroyView<View>(ref val);
        }

        override public void OnFocusLost()
        {
            Log.Info("CameraLauncher", "OnFocusLost");
            // Without both text boxes the method returns early, skipping the base call, the hide
            // and the scale-down animation.
            if (mTitleText == null || mSubTitleText == null)
                return;
            base.OnFocusLost();
            mTitleText?.Hide();
            mSubTitleText?.Hide();

            mFocused = false;
            // Any scale-down still running is stopped before it is played again.
            focusOutAnimationPlayer?.Stop(Animation.EndActions.Cancel);
            focusOutAnimationPlayer?.Play();
        }

        /// <summary>
        /// 获取TTS值
        /// </summary>
        /// <returns></returns>
        public string GetTtsString()
        {
            string ttsString = "";
            return ttsString;
        }

    }
}
