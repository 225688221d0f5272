/*
 * Callback signature reporting an agree outcome: success, check result, pressed key and app
 * control.
 */
namespace CSAccount.Terms
{
    public delegate void AgreeResult(bool succeed, bool checkResult, string pressedKey, object appControl);
}
