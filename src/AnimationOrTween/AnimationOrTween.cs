/*
 * Enums for play direction and for enable or disable choices when animations or tweens play.
 */
#region Using Statments

using UnityEngine;

#endregion

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle  =  0,
        Forward =  1,
    }

    public enum EnableCondition
    {
        DoNothing       = 0,
        EnableThenPlay  = 1,
    }

    public enum DisableCondition
    {
        /// <summary>
        /// The values -1 and 1 match Direction.Reverse and Direction.Forward.
        /// </summary>
        DisableAfterReverse =-1,
        DoNotDisable        = 0,
        DisableAfterForward = 1,
    }
} // namespace AnimationOrTween
