/*
 * Declares logging of exceptions and info messages, each with an optional string-to-string
 * property dictionary that defaults to null.
 */
using System;
using System.Collections.Generic;

namespace OBLAVIK.XamarinApp.Services
{
    public interface ILogger
    {
        void Exception(Exception e, Dictionary<string, string> properties = null);

        void Info(string message, Dictionary<string, string> properties = null);
    }
}
