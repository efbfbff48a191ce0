/*
 * Three join modes numbered implicitly; Fill is 0 and so the default.
 */
using UnityEngine;

public enum Joins
{ 
    Fill,
    Weld,
    None
}
