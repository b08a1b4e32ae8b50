/*
 * Tests the shared Messenger.Default in two ways. Requests keyed by string return their handler's
 * answer. Typed messages reach every handler registered for their type within one context. The
 * messenger is shared across the process, so each test unregisters its handlers in finally to keep
 * other tests from reaching them.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    public class CoreMessengerTests
    {
        /// <summary>
        /// This private empty type ensures that only this test's handlers receive the message.
        /// </summary>
        private class CoreTestMessage
        {
        }

        [Fact]
        public void RequestIsAnsweredByItsHandler()
        {
            const string request = "Core.Tests.GetSize";
            // The handler doubles a long parameter and answers 0 for null: 21 gives 42.
            Messenger.Default.Register(request, parameter => parameter == null ? 0L : (long)parameter * 2);
            try
            {
                Assert.Equal(42L, (long)Messenger.Default.Notify(request, 21L));
                // With no parameter, the handler receives null and answers 0.
                Assert.Equal(0L, (long)Messenger.Default.Notify(request));
            }
            finally
            {
                Messenger.Default.UnRegister(request);
            }

            // Once its handler is unregistered, a request answers null.
            Assert.Null(Messenger.Default.Notify(request, 21L));
        }

        [Fact]
        public void MessageReachesEveryHandlerOfItsTypeAndContext()
        {
            var reached = new List<string>();
            var message = new CoreTestMessage();
            Messenger.Default.Register<CoreTestMessage>(m => { reached.Add("first"); return null; });
            Messenger.Default.Register<CoreTestMessage>(m => { reached.Add(m == message ? "second" : "wrong"); return "reply"; });
            Messenger.Default.Register<CoreTestMessage>("Archive", m => { reached.Add("archive"); return null; });
            try
            {
                // Both context-less handlers run in registration order, and the value returned is
                // the second handler's reply.
                Assert.Equal("reply", Messenger.Default.Notify(message));
                Assert.Equal(new[] { "first", "second" }, reached);

                reached.Clear();
                // With the "Archive" context, only the handler registered for it runs.
                Messenger.Default.Notify(message, "Archive");
                Assert.Equal(new[] { "archive" }, reached);
            }
            finally
            {
                Messenger.Default.UnRegister<CoreTestMessage>();
                Messenger.Default.UnRegister<CoreTestMessage>("Archive");
            }
        }
    }
}
