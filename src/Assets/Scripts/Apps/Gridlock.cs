/*
 * Declares an App subclass that adds no members of its own.
 */
using UnityEngine;
using TMPro;

public class Gridlock : App
{
}
