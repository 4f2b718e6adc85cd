/*
 * Declares an animator state behaviour that has no members of its own.
 */
using UnityEngine;

public class BoolResetingScript : StateMachineBehaviour {}
