/*
 * Each subclass is a small factory that builds one server request object from up to five loosely
 * typed inputs. TestServerCommand maps API names to these types and creates them by reflection.
 * Because the inputs arrive as object, strings are taken with "as string", so any other type
 * becomes null, and flags go through StringObjectToBool. The base GenerateTestInfo returns null,
 * which the caller treats as nothing to request.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class TestServerAPICommon
    {
        public virtual ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            return null;
        }

        /// <summary>
        /// Only a non-empty string can give false. The exact text "true" gives true, and any other
        /// text, including "True" or "false", gives false. Null, empty or non-string input returns
        /// true.
        /// </summary>
        public bool StringObjectToBool(object input)
        {
            if (input is String text && (!string.IsNullOrEmpty(text)))
            {
                if (text == "true")
                {
                    return true;
                }
                return false;
            }
            return true;
        }
    }

    internal class TestSuscriptionList : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            return new ServerGetSubscriptionList();
        }
    }
    internal class TestSuscriptionUserList : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            // Passes the SSO login state as it is at generation time.
            return new ServerGetSubscriptionUserList(SSOControl.Instance.IsSSOLoginStatus());
        }
    }
    internal class TestTagDetail : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            // input1 becomes the first constructor argument as a string and input2 becomes the
            // flag, so an omitted input2 means true.
            return new ServerGetTagDetail(input1 as string, StringObjectToBool(input2));
        }
    }
    internal class TestHomeConfig : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1, object input2, object input3 = null, object input4 = null, object input5 = null)
        {
            // The third argument is the literal text "null", not a null reference; the same holds
            // for the dynamic thumbnail request.
            return new ServerGetHomescreenConfig(input1 as string, StringObjectToBool(input2), "null");
        }
    }
    internal class TestHomeFeaturedArtworks : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            return new ServerGetHomescreenFeaturedArtworks(input1 as string, StringObjectToBool(input2));
        }
    }
    internal class TestHomeConfigPersonal : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            // Without an SSO login no request is built, and the null return makes
            // TestServerAPIAsync return an empty string.
            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                ArtLog.E("[LifeTest] sso logout! can not test HomeConfigPersonal ! ======================================");
                return null;
            }
            // Only this generator uses input3 to input5, each passed as a string or null.
            return new ServerGetHomescreenConfigPersonal(input1 as string, StringObjectToBool(input2), input3 as string, input4 as string, input5 as string);
        }
    }
    internal class TestDynamicThumbnail : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1 = null, object input2 = null, object input3 = null, object input4 = null, object input5 = null)
        {
            return new ServerGetDynamicThumbnail(input1 as string, StringObjectToBool(input2), "null");
        }
    }
    internal class TestDetail : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1, object input2, object input3 = null, object input4 = null, object input5 = null)
        {
            // Here input2 is passed as a string argument, not as a flag, and the third argument is
            // a null reference.
            return new ServerGetDetails(input1 as string, input2 as string, null);
        }
    }
    internal class TestContents : TestServerAPICommon
    {
        public override ServerSyncBase GenerateTestInfo(object input1, object input2, object input3 = null, object input4 = null, object input5 = null)
        {
            return new ServerGetContents(input1 as string);
        }
    }
}
