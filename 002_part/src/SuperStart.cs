/*
 * Adds nothing to Dash; it exists as its own component type.
 */
using UnityEngine;
using Solmevio.Trigger;

public class SuperStart : Dash {
}
