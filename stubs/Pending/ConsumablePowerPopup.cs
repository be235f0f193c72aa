// Placeholder, not outside code: the power-up picker's type that GameCycle.PauseGame tests, until
// issue F brings 002_part/src/ConsumablePowerPopup.cs into the build. Delete this file then.
public class ConsumablePowerPopup : UIPopup
{
}
