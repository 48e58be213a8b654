/*
 * Keeps a static list of units whose Animator has had a blink flag set, so that every flag set
 * through AddBlinks can be reset together by RemoveBlinks.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Blinker
{
    private static List<Unit> blinks = new List<Unit>();

    public static void AddBlinks(List<Unit> units, string animatorTag)
    {
        if (blinks == null)
        {
            blinks = new List<Unit>();
        }

        foreach (Unit u in units)
        {
            // Units are added even without an Animator, and a unit passed twice is listed twice;
            // RemoveBlinks copes with both.
            blinks.Add(u);

            // Blink 'em up
            Animator a = u.GetComponent<Animator>();
            if (a)
            {
                a.SetBool(animatorTag, true);
            }
        }
    }

    public static void RemoveBlinks()
    {
        if (blinks == null)
        {
            blinks = new List<Unit>();
        }
        foreach(Unit u in blinks)
        {
            Animator a = u.GetComponent<Animator>();
            if (a)
            {
                // These two bool names are reset whatever tag AddBlinks was given.
                a.SetBool("IsTargetedByAttack", false);
                a.SetBool("IsTargetedByBuff", false);
            }
        }
        blinks.Clear();
    }
}
