/*
 * Declares the common contract for image boxes: load an image with an animation mode, reposition,
 * hide and show.
 */
namespace PhotoCommonLCC
{
    public abstract class ImageBoxBase
    {
        public abstract void SetImage(string url, DATA_TYPE.EANIMATION_MODE ani, ImageCutResult cutRes = null);

        public abstract void SetPosition(int width, int height, int x, int y);

        public abstract void Hide();

        public abstract void Show();
    }
}
