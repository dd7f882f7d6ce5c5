/*
 * Relays movement and action-button events from the combat UI to whatever subscribes to this
 * component's two events. A static switch gates the relay; it starts off, so nothing is forwarded
 * until EnableInput is called or after DisableInput. Awake publishes the component as a static
 * instance, and Start hooks the UI events, so UIManager and its combat input panel must already
 * exist by then.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public System.Action<Vector2> Event_OnUpdateMoveInput;
    public System.Action<string, bool> Event_OnClickBTN;

    /// <summary>
    /// Static, so one switch gates every PlayerInput at once.
    /// </summary>
    private static bool _canGetInput = false;
 
    public static bool canGetInput
    {
        get { return PlayerInput._canGetInput; }
    }

    public static PlayerInput instance;

    bool _clickedJump;
    bool _clickedAction1;
    bool _clickedAction2;
    bool _clickedAction3;
    bool _clickedMoveAction;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UIManager.instance.combatfieldPanel.inputPanel.movepad.Event_OnUpdateMovement += OnUIUpdateMovement;
        UIManager.instance.combatfieldPanel.inputPanel.Event_OnClickActionBTN += OnUIClickActionBtn;
    }

    // Update is called once per frame
    void Update()
    {
        if (HotUpdate.instance && HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU)
        {
            // On that platform, Escape in any level whose name contains MainHome quits through the
            // platform call; on Android, Unity reports the back button as Escape.
            if (Application.loadedLevelName.Contains("MainHome") && Input.GetKeyDown(KeyCode.Escape))
            {
                AndroidPlatformPaydemo.Quit();
            }
        }
    }

    public static void EnableInput()
    {
        _canGetInput = true;
    }

    public static void DisableInput()
    {
        _canGetInput = false;
    }

    void OnUIUpdateMovement(Vector2 moveDir)
    {
        if(!canGetInput)
        {
            return;
        }
        if (Event_OnUpdateMoveInput != null)
        {
            Event_OnUpdateMoveInput(moveDir);
        }
    }

    void OnUIClickActionBtn(string actionName, bool isKeyDown)
    {
        if (!canGetInput)
        {
            return;
        }
        if (Event_OnClickBTN != null)
        {
            Event_OnClickBTN(actionName, isKeyDown);
        }
    }


}
