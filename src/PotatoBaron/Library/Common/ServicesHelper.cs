/*
 * SignIn passes the caller's callback straight to local-user authentication, and SendScore reports
 * a score to a board, only logging whether the report succeeded.
 */
using System;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    /// <summary>
    /// Sign-in and leaderboards through the platform's Social service.
    /// </summary>
    public class ServicesHelper
    {
        public void SignIn(Action<bool> onSignInChanged)
        {
            Social.localUser.Authenticate(onSignInChanged);
        }

        public void SendScore(string board, long score)
        {
            Social.ReportScore(score, board, success => Debug.Log($"[ServicesHelper] SendScore : board={board}; success={success}"));
        }
    }
}
