/*
 * Exception type for printing errors that passes only its message on to the base Exception
 * constructor.
 */
using System;

namespace JalviNo.Dinner.Store.Middleware
{
    public class PrintException : Exception
    {
        /// <summary>
        /// 打印错误类
        /// </summary>
        /// <param name="message"></param>
        public PrintException(string message) : base(message)
        { }
    }
}
