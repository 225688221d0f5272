/*
 * Commands for a hint: Show 0, Hide 1, Enable 2, Disable 3.
 */
namespace Tizen.TV.Service.UtteranceRecommender
{
    public enum Command { Show = 0, Hide, Enable, Disable };
}
