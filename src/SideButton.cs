/*
 * Adds nothing to UIButton; it uses the inherited slide-in and slide-out behaviour unchanged.
 */
using UnityEngine;

public class SideButton : UIButton {

}
