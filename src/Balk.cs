/*
 * Obstacle type with no behavior beyond the shared ObjectController fields.
 */
using UnityEngine;
public class Balk : ObjectController
{
    private void Start()
    {
    }
}
