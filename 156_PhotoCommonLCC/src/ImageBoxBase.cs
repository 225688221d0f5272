/*
 * Base for image boxes with empty virtual members, so callers can drive ImageBox or ImageBorder
 * through one type; a member that is not overridden does nothing.
 */
namespace PhotoCommonLCC
{
    public class ImageBoxBase
    {
        public virtual void SetPosition(int width, int height,int x,int y) { }
        public virtual void SetImage(string url, DATA_TYPE.EANIMATION_MODE ani, ImageCutResult cutRes = null) { }
        /// <summary>
        /// 画像を非表示にします
        /// </summary>
        public virtual void Hide() { }

        /// <summary>
        /// 画像を表示にします
        /// </summary>
        public virtual void Show() { }
    }
}
