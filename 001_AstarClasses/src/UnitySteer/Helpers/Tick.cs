using System;
using UnityEngine;

namespace UnitySteer.Helpers
{
    /// <summary>
    /// Delegate declaration of the steering event handler
    /// </summary>
    /// <typeparam name="T"><see cref="SteeringEvent"/>-Type that is associated with the handler</typeparam>
    /// <param name="e">Source event argument</param>
    public delegate void SteeringEventHandler<T>(SteeringEvent<T> e);

    /// <summary>
    ///     Serves as base-class for components requiring a 'tick'
    /// </summary>
    public interface ITick
    {
        /// <summary>
        ///     Provides access to the <see cref="UnitySteer.Helpers.Tick" />-service object
        /// </summary>
        Tick Tick { get; }
    }
}
