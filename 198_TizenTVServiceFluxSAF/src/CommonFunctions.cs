/*
 * Static helpers with no state of their own: one turns the TV's menu language setting into a .NET
 * culture name, and the other copies JSON values into an object's properties by reflection,
 * logging through SAFLogger.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.NUI.BaseComponents;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public class CommonFunctions
    {
        #region static member

        /// <summary>
        ///     <para>"ko_KR"></para>
        /// </summary>
        /// <returns>
        ///     <para>current Locale,like,ko_KR</para>
        /// </returns>
        public static string TizenToDotnetLocale()
        {
            string menuLang = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
            SAFLogger.Log("menuLang = " + menuLang);

            // Drops everything after the first dot, so "en_US.UTF-8" becomes "en_US" and finally
            // "en-US".
            if(menuLang.Contains(".")) {
                menuLang = menuLang.Split('.')[0];
            }

            SAFLogger.Log("locale.split(.)[0] = " + menuLang);

            // Only these codes need a name other than the plain underscore-to-hyphen form, and
            // "uz_UZ@cyrillic" maps to "uz-Cyrl-UZ". Codes not listed here pass unchanged to the
            // replace below.
            switch (menuLang)
            {
                case "az_AZ":
                    menuLang = "az-AZ";
                    break;

                case "bs_BA":
                    menuLang = "bs";
                    break;

                case "sr_RS":
                    menuLang = "sr";
                    break;

                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    menuLang = "uz-Cyrl-UZ";
                    break;

                case "pa_PK":
                    menuLang = "pa-IN";
                    break;

                default:

                    break;
            }

            string rtnLang = menuLang.Replace('_', '-');

            SAFLogger.Log("TizenToDotnetLocale() = " + rtnLang);

            return rtnLang;
        }

        /// <summary>
        /// Deserialize property in cls model with json object!!! It's reflection
        /// </summary>
        /// <param name="model"></param>
        /// <param name="jObj"></param>
        public static void DeserializeObjectFromJson(Object model, LitJson.JsonData jObj)
        {
            try
            {
                if (model != null)
                {
                    Type t = model.GetType();
                    foreach (var p in t.GetProperties())
                    {
                        var name = p.Name;
                        var value = p.GetValue(model, null);
                        var json = "";
                        // Only keys that are present with a non-null value are copied, and each is
                        // assigned as its ToString() text, so SetValue succeeds only for writable
                        // string properties.
                        if (jObj.ContainsKey(name) && jObj[name] != null)
                        {
                            json = jObj[name].ToString();
                            p.SetValue(model, json);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SAFLogger.Log("e = " + e.Message);
            }
        }
        #endregion
    }
}
