/*
 * Defines the result codes that database validation reports and converts them to text for logging.
 * getErrorMessage maps each code it handles to a string spelled exactly like the member name.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DiagnosisDefine
    {
        public enum Result
        {
            /// <summary>
            /// Negative, so it stays apart from every outcome code. The members after STABLE_OK
            /// count up implicitly: VALIDATION_FAIL_* are 1 to 5, RECOVER_FAIL_* are 6 to 10,
            /// DB_ERROR is 11, and MIGRATION_RESERVED through MARKETING_VERSION_CHANGED are 12 to
            /// 14.
            /// </summary>
            INIT_STATE = -1,

            STABLE_OK = 0,
            VALIDATION_FAIL_NOEXIST_ERROR,
            VALIDATION_FAIL_SIZE_ZERO_ERROR,
            VALIDATION_FAIL_INTEGRITY_ERROR,
            VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR,
            VALIDATION_FAIL_OLD_VERSION_ERROR,

            /// <summary>
            /// Each RECOVER_FAIL_* value sits five above its VALIDATION_FAIL_* counterpart; for
            /// example, the two NOEXIST codes are 1 and 6.
            /// </summary>
            RECOVER_FAIL_NOEXIST_ERROR,
            RECOVER_FAIL_SIZE_ZERO_ERROR,
            RECOVER_FAIL_INTEGRITY_ERROR,
            RECOVER_FAIL_ESSENTIAL_TABLE_ERROR,
            RECOVER_FAIL_OLD_VERSION_ERROR,

            DB_ERROR,

            // Results of a product, marketing-version or reserved-migration check that the DB
            // initialisation handles (the database is made anew); this service's validation does
            // not return them.
            MIGRATION_RESERVED,
            PRODUCT_CODE_CHANGED,
            MARKETING_VERSION_CHANGED,
        }

        /// <summary>
        /// Each name matches the enum member exactly; INIT_STATE has no case and
        /// throws.
        /// </summary>
        public static string getErrorMessage(Result result)
        {
            // Besides INIT_STATE, MIGRATION_RESERVED, PRODUCT_CODE_CHANGED and
            // MARKETING_VERSION_CHANGED also have no case, so they reach the default branch and
            // throw as well.
            switch(result)
            {
                case Result.STABLE_OK :
                    return "STABLE_OK";
                case Result.VALIDATION_FAIL_NOEXIST_ERROR :
                    return "VALIDATION_FAIL_NOEXIST_ERROR";
                case Result.VALIDATION_FAIL_SIZE_ZERO_ERROR :
                    return "VALIDATION_FAIL_SIZE_ZERO_ERROR";
                case Result.VALIDATION_FAIL_INTEGRITY_ERROR :
                    return "VALIDATION_FAIL_INTEGRITY_ERROR";
                case Result.VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR :
                    return "VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR";
                case Result.VALIDATION_FAIL_OLD_VERSION_ERROR :
                    return "VALIDATION_FAIL_OLD_VERSION_ERROR";
                case Result.RECOVER_FAIL_NOEXIST_ERROR :
                    return "RECOVER_FAIL_NOEXIST_ERROR";
                case Result.RECOVER_FAIL_SIZE_ZERO_ERROR :
                    return "RECOVER_FAIL_SIZE_ZERO_ERROR";
                case Result.RECOVER_FAIL_INTEGRITY_ERROR :
                    return "RECOVER_FAIL_INTEGRITY_ERROR";
                case Result.RECOVER_FAIL_ESSENTIAL_TABLE_ERROR :
                    return "RECOVER_FAIL_ESSENTIAL_TABLE_ERROR";
                case Result.RECOVER_FAIL_OLD_VERSION_ERROR :
                    return "RECOVER_FAIL_OLD_VERSION_ERROR";
                case Result.DB_ERROR :
                    return "DB_ERROR";
                default :
                    // The message uses the enum's ToString, which for a value outside the enum is
                    // just its number, e.g. "Undefined result : 99".
                    throw new Exception("Undefined result : " + result.ToString());
            }
        }
    }
}
