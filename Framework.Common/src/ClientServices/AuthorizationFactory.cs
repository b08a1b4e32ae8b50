/*
 * Authenticates users and fetches their authorization through an ISecurityClient. Every service
 * call goes through CallService, which builds a fresh ServiceFactory, resolves the client, runs
 * one lambda and then disposes the factory; results come back through a local variable that the
 * lambda assigns. The out-parameter overload authenticates first and asks for authorization only
 * with the canonical name that authentication returned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using Framework.Interfaces.Security;

namespace Framework.Common.ClientServices
{
    public static class AuthorizationFactory
    {
        public static string Authenticate(string userName, System.Security.SecureString password)
        {
            string canonicalUserName = null;

            CallService(client => canonicalUserName = client.AuthenticateUser(userName, password));

            return canonicalUserName;
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public static string Authenticate(string userName, System.Security.SecureString password, out UserAuthorization authorization)
        {
            // Stays an empty UserAuthorization when authentication returns null; otherwise it
            // becomes the service result, or null if the name fails the canonical-name check.
            authorization = new UserAuthorization();

            string canonicalUserName = Authenticate(userName, password);

            if (canonicalUserName != null)
            {
                authorization = GetAuthorization(canonicalUserName);
            }

            return canonicalUserName;
        }

        public static bool IsUserAdministrator(string userName)
        {
            var authorization = GetAuthorization(userName);

            // A null authorization, as returned for an invalid canonical name, counts as not an
            // administrator.
            return authorization != null && authorization.IsAdministrator();
        }

        public static UserAuthorization GetAuthorization(string canonicalUserName)
        {
            if (!UserIdentity.IsStringAValidCanonicalName(canonicalUserName))
            {
                return null;
            }

            var authorization = new UserAuthorization();

            CallService(client => authorization = client.GetUserAuthorization(canonicalUserName));

            return authorization;
        }

        private static void CallService(Action<ISecurityClient> action)
        {
            using (var factory = new ServiceFactory("Authorization Factory"))
            {
                ISecurityClient client = factory.ResolveService<ISecurityClient>();

                action(client);
            }
        }
    }
}
