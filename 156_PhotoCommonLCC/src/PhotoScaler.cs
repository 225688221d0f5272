/*
 * Shrinks large photos on disk in place. PhotoScale checks the original pixel count and then picks
 * a target edge length. That length comes from the image count, or else from the caller's size, or
 * else from the panel-based default. RunPhotoScale fits the image inside a square of that edge,
 * keeping its aspect ratio. It writes the result to a side file, copies that over the original and
 * deletes the side file. It returns false only when scaling or file handling throws.
 */
using System;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    public class PhotoScaler
    {
        public static PhotoScaler Inst { get; } = new PhotoScaler();
        public Size2D GetSize(string imagePath)
        {
            Size2D size = ImageLoading.GetOriginalImageSize(imagePath);
            LOG.E("Size : " + (size.Width * size.Height));
            return size;
        }

        /// <summary>
        /// Reads the panel size from standard system info keys below API version 6.0 and from
        /// custom feature keys from 6.0 on; the result is 1920 for the 8K and 4K panels and for any
        /// other panel too.
        /// </summary>
        private static int GetScaleSize()
        {
            int scaleSize = 1920;
            int panelWidth = 0;
            int panelHeight = 0;

            if(Convert.ToDouble(Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.ApiVersion)) < 6.0)
            {
                panelWidth = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.PanelResolutionWidth);
                panelHeight = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.PanelResolutionHeight);
            }
            else
            {
                panelWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
                panelHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");
            }

            LOG.E("GetPanelResolution width : " + panelWidth);
            LOG.E("GetPanelResolution height : " + panelHeight);

            if (panelWidth == 7680 && panelHeight == 4320)
                scaleSize = 1920;

            if (panelWidth == 3840 && panelHeight == 2160)
                scaleSize = 1920;

            LOG.E("ScaleSize : " + scaleSize);

            return scaleSize;
            
        }

        public bool PhotoScale(string imagePath, int ImageCount, int customSize = 0, bool memoryClean = true)
        {
            if(memoryClean)
            {
                // When the caller asks for it, a forced collection frees unreachable objects
                // before this image is decoded.
                GC.Collect();
            }
             Size2D size = ImageLoading.GetOriginalImageSize(imagePath);
             // Images with fewer pixels than DEFINE_INT.MAX_IMAGE_PIXEL are left untouched and
             // count as success.
             if (size.Width * size.Height < DEFINE_INT.MAX_IMAGE_PIXEL)
             {
                 LOG.E("Don't need ScaleDown. Pixel : " + (size.Width * size.Height));
                 return true;
             }

            LOG.E("Image Count is " + ImageCount);

            if(customSize >= 3840)
            {
                LOG.E("Can't support over 8k image");
                customSize = 3840;
            }

            int scaleSize = customSize != 0? customSize : GetScaleSize();
            // A nonzero image count overrides both the caller's size and the default: one image
            // gets 3840 and several get 1920, so ImageCount 3 with customSize 2500 scales to 1920.
            if (ImageCount != 0)
            {
                if(ImageCount == 1)
                {
                    scaleSize = 3840;
                }
                else
                {
                    scaleSize = 1920;
                }
                
            }
            
            LOG.E("scaleSize is " + scaleSize);

            return RunPhotoScale(imagePath, scaleSize);
        }
        private bool RunPhotoScale(string imagePath, int customSize = 0)
        {
            bool isDone = false;
            // Path.ChangeExtension adds the dot, so "pic.jpg" becomes "pic.scaledown.jpg" in the
            // same folder; a leftover file from an earlier run is deleted first.
            string scaleDownImage = System.IO.Path.ChangeExtension(imagePath, "scaledown" + System.IO.Path.GetExtension(imagePath));
            LOG.E("scaleDownImage Path : "+scaleDownImage);
            
            if (System.IO.File.Exists(scaleDownImage))
            {
                LOG.E("Delete Old scaleDownImage : "+scaleDownImage);
                System.IO.File.Delete(scaleDownImage);
            }
            try
            {
                ImageBuffer photoImage = new ImageBuffer(imagePath);
                
                float scaleX = (float)(photoImage.GetSize().Width) / (float)customSize;
                float scaleY = (float)(photoImage.GetSize().Height) / (float)customSize;
                
                // Scaling happens when at least one side reaches the target edge; otherwise
                // nothing is written and the call still succeeds.
                if (scaleX < 1.0f && scaleY < 1.0f)
                {
                    LOG.E("Don't need ScaleDown. sclaeX : "+ scaleX + ", scaleY : "+ scaleY);
                    isDone = true;
                }
                else
                {
                    uint width = 0;
                    uint height = 0;

                    // The larger ratio picks the side set to the target edge, and the other side
                    // follows the aspect ratio: 4000x3000 with target 1920 gives ratios 2.08 and
                    // 1.56, so the result is 1920x1440 after truncation.
                    if(scaleX > scaleY)//w > h
                    {
                        width = (uint)customSize;
                        height = (uint)((float)customSize * photoImage.GetSize().Height / photoImage.GetSize().Width);
                    }
                    else
                    {
                        width = (uint)((float)customSize * photoImage.GetSize().Width / photoImage.GetSize().Height);
                        height = (uint)customSize;
                    }

                    LOG.E($"PhotoScale : [{photoImage.GetSize().Width}x{photoImage.GetSize().Height} -> {width}x{height}]");
                    photoImage.Scale(width, height, Interpolation.Linear);
                    
                    photoImage.SaveToFile(scaleDownImage);
                    LOG.E("ScaleDown Complete!");
                    isDone = true;

                    // The original is replaced by a copy of the scaled file and the side file is
                    // removed; a failure in these steps is caught and returns false.
                    if(isDone)
                    {
                        if (System.IO.File.Exists(imagePath))
                        {
                            LOG.E("Delete Original Image : " + imagePath);
                            System.IO.File.Delete(imagePath);
                        }

                        System.IO.File.Copy(scaleDownImage, imagePath, true);
                        System.IO.File.Delete(scaleDownImage);
                    }
                }
                
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
                return false;
            }
            return true;
        }
    }
}
