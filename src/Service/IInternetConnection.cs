/*
 * Declares one check that takes a callback to run when a connection is found.
 */
using System;

namespace Velterel.Service
{
    public interface IInternetConnection
    {
        void CheckInternetConnection(Action onConnectionFound);
    }
}
