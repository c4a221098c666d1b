/*
 * Declares a class whose only member is a private delegate field with the same signature as the
 * login callbacks the services accept.
 */
using System;

namespace BoardSharedStructures.BoardConnector.BoardConnectorCore.Services
{
    #region AdapterQueryService

    public class AdapterQueryService
    {
        private Func<string, BoardConnectorAdapter, BoardConnectorConnection, bool> Login;
    }

    #endregion AdapterQueryService




}
