/*
 * Reads the signed-in account from the SSO service. Both methods check that the login status
 * equals the logged-in state before fetching the login info. When logged out, GetLoginID returns
 * null and GetLoginImagePath returns an empty string. The image path comes from UserIcon, a JSON
 * array of objects.
 */
using System;
using Tizen.TV.Service.Sso;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class SSOUtil
    {
        private const int SSO_STATE_LOGIN = 1;

        public string GetLoginID()
        {            
            if (Sso.GetLoginStatus() == SSO_STATE_LOGIN)
            {
                Sso.LoginInfo loginInfo;
                Sso.GetLoginInfo(out loginInfo);
                return loginInfo.LoginId;
            }

            return null;
        }

        public string GetLoginImagePath()
        {
            if (Sso.GetLoginStatus() == SSO_STATE_LOGIN)
            {
                Sso.LoginInfo loginInfo;
                Sso.GetLoginInfo(out loginInfo);

                // An empty or missing UserIcon falls through to the empty-string return.
                if (!string.IsNullOrEmpty(loginInfo.UserIcon))
                {
                    string data = loginInfo.UserIcon;

                    FSLogger.Info("Data : " + data);

                    // Get user absolute path jsondata
                    JArray userItems;
                    try
                    {
                        userItems = JArray.Parse(data);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(string.Format("parsing failed : {0}", e));
                        // Every exception type except Exception itself is a subclass of it, so
                        // parse errors such as JsonReaderException are rethrown. The empty-string
                        // return is reached only for a plain Exception.
                        if (e.GetType().IsSubclassOf(typeof(Exception)))
                            throw;
                        return "";
                    }

                    string userPath = "";
                    // The foreach casts each element to JObject, so an element that is not an
                    // object throws InvalidCastException.
                    foreach (JObject item in userItems)
                    {
                        FSLogger.Info("item :" + item.ToString());



                        // A non-empty iconPath_user_custom in any item wins and ends the search.
                        // Otherwise the iconPath_svg of the last item that has one is kept. For
                        // example, [{iconPath_svg:a},{iconPath_user_custom:b}] returns b, and
                        // [{iconPath_svg:a},{iconPath_svg:c}] returns c.
                        if (item.ContainsKey("iconPath_user_custom"))
                        {
                            if (item["iconPath_user_custom"] != null && !string.IsNullOrEmpty(item["iconPath_user_custom"].ToString()))
                            {
                                FSLogger.Info("path :" + item["iconPath_user_custom"].ToString());
                                userPath = item.GetValue("iconPath_user_custom").ToString();
                                break;
                            }
                        }

                        if (item.ContainsKey("iconPath_svg"))
                        {
                            if (item["iconPath_svg"] != null)
                            {
                                FSLogger.Info("path :" + item["iconPath_svg"].ToString());
                                userPath = item.GetValue("iconPath_svg").ToString();
                            }
                        }
                    }
                    // Empty string when no item supplies either key.
                    return userPath;
                }
            }

            return "";
        }
    }
}
