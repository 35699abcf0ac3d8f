/*
 * Serializable record of four integer counts, each copied from the matching argument of the
 * four-argument constructor.
 */
using UnityEngine;
using System;

[System.Serializable]
public class countCharInfos
{
    public int totalSecret;
    public int totalHidden;
    public int totalBuyOnly;
    public int totalEarnableFromPrizeMachine;

    /// <summary>
    /// The empty constructor leaves every count at its default of zero.
    /// </summary>
    public countCharInfos (){}

    public countCharInfos(int totalSecret, int totalHidden, int totalBuyOnly, int totalEarnableFromPrizeMachine){
        this.totalSecret = totalSecret;
        this.totalHidden = totalHidden;
        this.totalBuyOnly = totalBuyOnly;
        this.totalEarnableFromPrizeMachine = totalEarnableFromPrizeMachine;
    }
}
