/*
 * Builds the setting rows for the mat and photo-filter panel from the content in the view info.
 * CreateSettingComponents is run from the base constructor. It looks up the matte for the current
 * orientation and returns one of two row sets: a single matte-colour row for collage mattes, or a
 * matte-style row and a matte-colour row, plus a photo-filter row for the user's own photos. Each
 * row builder turns a list of supported values into items with a name, icons and a value. It also
 * passes the stored value so the row can mark its selection.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia.Aifw.Core;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class MatAndFilterCompManager : SettingComponentManager
    {
        public override bool IsAllowLooping { get; protected set; }
        /// <summary>
        /// The initializer runs before the base constructor, so CreateSettingComponents can still
        /// replace this title when it adds the filter row.
        /// </summary>
        public override string Title { get; protected set; } = TextResourceHelper.GetText(TextTypes.Mat);

        public MatAndFilterCompManager(ViewInfo viewInfo) : base(viewInfo) { }

        protected override List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo)
        {
            var list = new List<SettingComponentLayout>();

            var content = viewInfo.ContentInfo as Content;
            // Anything that is not a Content yields an empty list with no rows.
            if (content == null) return list;

            // In portrait mode the portrait matte is read, so the rows reflect the matte shown in
            // the current orientation.
            var mattType = PanelInfo.IsPortraitMode() ? content.PortraitMatteType : content.MatteType;
            DataAPI.GetMatteInfo(mattType, out MatteInfo info);

            if (MatteControl.Instance.IsCollageMatte(content.MatteType))
            {
                list.Add(CreateMatColorLayout(content, info));
            }
            else
            {
                list.Add(CreateMatLayout(content, info));
                list.Add(CreateMatColorLayout(content, info));

                if (content.IsMyPhotoContentType())
                {
                    list.Add(CreatePhotoFilterLayout(content));
                    // The title is switched only when the filter row is present.
                    Title = TextResourceHelper.GetText(TextTypes.MatAndFilter);
                }
            }

            return list;
        }

        private SettingListHLayout CreateMatLayout(Content content, MatteInfo matInfo)
        {
            var itmes = new List<SettingListHItem>();
            var supportMatList = new List<MatteType>();
            DataAPI.GetSupportMatteTypeList(content, ref supportMatList);

            foreach (var type in supportMatList)
            {
                var ret = type.ToString();
                // The out argument overwrites ret, so the item name is the translation of the
                // string ID returned for this matte type.
                DataAPI.ConvertFromMatteTypeToSID(type, out ret);
                itmes.Add(new SettingMatItem
                {
                    Name = TextResourceHelper.GetTranslatedText(ret),
                    UnfocusedIcon = MatteControl.Instance.GetMatteTypeThumbnailPath(type),
                    FocusedIcon = MatteControl.Instance.GetMatteTypeThumbnailPath(type),
                    Value = type
                });
            }

            return new SettingListHLayout(new SettingListH(SettingTypes.Mat.ToString(), TextResourceHelper.GetText(TextTypes.Mat), itmes, matInfo.MatteType));
        }

        private SettingListHLayout CreateMatColorLayout(Content content, MatteInfo matInfo)
        {
            var itmes = new List<SettingListHItem>();
            var supportMatColorList = new List<MatteColor>();
            DataAPI.GetSupportMatteColorList(ref supportMatColorList);
            // When the stored matte type is None, the whole colour row and each colour item are
            // marked dimmed.
            bool dimCondition = matInfo.MatteType == MatteType.None;

            foreach (var color in supportMatColorList)
            {
                var ret = color.ToString();
                DataAPI.ConvertMatteColorToSID(color, out ret);
                

                itmes.Add(new SettingMatColorItem
                {
                    Name = TextResourceHelper.GetTranslatedText(ret),
                    UnfocusedIcon = MatteControl.Instance.GetMatteColorThumbnailPath(color),
                    FocusedIcon = MatteControl.Instance.GetMatteColorThumbnailPath(color),
                    Value = color,
                    IsDimmed = dimCondition
                });
            }

            return new SettingListHLayout(new SettingMatColorListH(itmes, matInfo.MatteColor) { IsDimmed = dimCondition });
        }

        private SettingListHLayout CreatePhotoFilterLayout(Content content)
        {
            var itmes = new List<SettingListHItem>();
            // Every StyleTransferTargetStyle value except None needs an entry here, because the
            // lookup below throws KeyNotFoundException for a missing key.
            var thumnailMap = new Dictionary<StyleTransferTargetStyle, string>
            {
                [StyleTransferTargetStyle.Original] = "art/style/lifestyle_style_photo_filter_none.webp",
                [StyleTransferTargetStyle.Aqua] = "art/style/lifestyle_style_photo_filter_aqua.webp",
                [StyleTransferTargetStyle.ArtDeco] = "art/style/lifestyle_style_photo_filter_artdeco.webp",
                [StyleTransferTargetStyle.Ink] = "art/style/lifestyle_style_photo_filter_ink.webp",
                [StyleTransferTargetStyle.Wash] = "art/style/lifestyle_style_photo_filter_wash.webp",
                [StyleTransferTargetStyle.Pastels] = "art/style/lifestyle_style_photo_filter_pastels.webp",
                [StyleTransferTargetStyle.Fauve] = "art/style/lifestyle_style_photo_filter_fauve.webp",
            };

            foreach (StyleTransferTargetStyle photoFilter in Enum.GetValues(typeof(StyleTransferTargetStyle)))
            {
                // None gets no item. The remaining values are listed in the order of their
                // underlying values and are named by their identifier, not by translated text.
                if (photoFilter == StyleTransferTargetStyle.None) continue;
                itmes.Add(new SettingPhotoFilterItem
                {
                    Name = photoFilter.ToString(),
                    UnfocusedIcon = Config.GetResourcePath(thumnailMap[photoFilter]),
                    FocusedIcon = Config.GetResourcePath(thumnailMap[photoFilter]),
                    Value = photoFilter,
                });
            }

            // If PhotoFilter is null or matches no enum name or number (compared
            // case-sensitively), TryParse leaves data at the enum's zero value.
            Enum.TryParse(content.PhotoFilter, out StyleTransferTargetStyle data);

            return new SettingListHLayout(new SettingListH(SettingTypes.PhotoFilter.ToString(), TextResourceHelper.GetText(TextTypes.PhotoFilter), itmes, data));
        }
    }
}
