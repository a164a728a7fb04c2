/*
 * Slides two player-name labels and a message box toward marker transforms every frame, and spins
 * a loading image while the game manager is in the loading auth state. The public show and hide
 * methods only flip flags or reset a position; Update does all the movement.
 */
using UnityEngine;

public class Anim : MonoBehaviour
{
    public Transform one, two, three, four, five, p1Text, p2Text, messageBox, loadingImg;

    [SerializeField] private bool hasOppo, showMessage;

    // Use this for initialization
    void Start()
    {
        p1Text.position = three.position;
        p2Text.position = three.position;
        messageBox.position = five.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (hasOppo)
        {
            // The step is one screen width per second, so a label's speed stays the same whatever
            // the frame rate. With no opponent, both labels go back to the shared centre marker.
            p1Text.position = Vector3.MoveTowards(p1Text.position, one.position, Screen.width * Time.deltaTime);
            p2Text.position = Vector3.MoveTowards(p2Text.position, two.position, Screen.width * Time.deltaTime);
        }
        else
        {
            p1Text.position = Vector3.MoveTowards(p1Text.position, three.position, Screen.width * Time.deltaTime);
            p2Text.position = Vector3.MoveTowards(p2Text.position, three.position, Screen.width * Time.deltaTime);
        }

        if (showMessage)
        {
            messageBox.position = Vector3.MoveTowards(messageBox.position, four.position, 3 * Screen.height * Time.deltaTime);
        }

        if (GameManager.instance.authState == GameManager.AuthState.loading)
        {
            // The rotation is a fixed amount per frame, so the spin speed depends on the frame
            // rate.
            loadingImg.Rotate(new Vector3(0, 0, -5f));
        }
    }

    public void showPlayerNameAnim()
    {
        hasOppo = true;
    }

    public void HidePlayerNameAnim()
    {
        hasOppo = false;
    }

    public void ShowMsgBox()
    {
        showMessage = true;
    }

    public void HideMsgBox()
    {
        showMessage = false;
        // Hiding snaps the box back to its start marker so the next ShowMsgBox slides it in again.
        // Update never moves it back by itself.
        messageBox.position = five.position;
    }
}
