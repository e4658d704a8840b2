/*
 * Saveable level object holding rim height, basket sound and zombie score.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BasketballHoop : LevelSaveable {
    public float rimHeight;
    public string basketSound;
    public int zombieBasketScore = 10000;
}
