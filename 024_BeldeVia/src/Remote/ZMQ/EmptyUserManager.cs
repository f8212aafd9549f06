/*
 * No-op IUserManager: it records no request times, leaves decoded parameters unchanged and returns
 * false, so Service treats every extra request type as unhandled.
 */
using NetMQ;
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using BeldeVia.Resources;


namespace BeldeVia.Remote.ZMQ
{
    class EmptyUserManager : IUserManager
    {
        void IUserManager.UpdateUserLastRequestTime(string socketId){}

        bool IUserManager.HandleRequest(string requestType, Message request, Message message)
        {
            return false;
        }

        void IUserManager.ModifyParameters(MethodInfo method, Array parametersArray, string socketId){}
    }
}
