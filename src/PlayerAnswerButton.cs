/*
 * Sends this button's fixed answer for its player when clicked.
 */
using UnityEngine;

public class PlayerAnswerButton : MonoBehaviour {
  public bool choice;
  public GameController.playerEnum player;

  private void OnClick()
  {
    GameController.OnAnswerReceived(choice, player);
  }

}
