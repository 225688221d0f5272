/*
 * Lists the states an action icon can show: ready, in progress, success or failure.
 */
namespace ViewPluginDigitalButlerPreview.Animation;

public enum ActionIconState
{
    READY,
    PROGRESS,
    SUCCESS,
    FAIL
}
