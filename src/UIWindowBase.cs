/*
 * Declares a state-change callback type that takes the current Doodle.UIWindowBase window.
 */
using UnityEngine;

public delegate void StateChangeListener(Doodle.UIWindowBase currentState);
