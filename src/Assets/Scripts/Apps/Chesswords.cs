/*
 * A screen that inherits all of App's behaviour unchanged.
 */
using UnityEngine;

public class Chesswords : App {

}
