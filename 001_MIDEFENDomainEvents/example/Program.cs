/*
 * Demonstrates the event API: two callbacks are registered for ScoreChanged, the event is raised
 * with score 10, the token returned for the logging callback is disposed, and the event is raised
 * again with score 20.
 */
using System;
using MIDEFEN.DomainEvents;

namespace MIDEFEN.DomainEvents.Example
{
    public class ScoreChanged : IDomainEvent
    {
        public int Score;
    }

    public static class Program
    {
        public static void Main()
        {
            IDisposable logToken = DomainEvents.RegisterCallback<ScoreChanged>(e => Console.WriteLine("log: score is " + e.Score));
            // The token from this registration is discarded, so nothing here ever disposes it.
            DomainEvents.RegisterCallback<ScoreChanged>(e => Console.WriteLine("hud: show " + e.Score));

            DomainEvents.Raise(new ScoreChanged { Score = 10 });
            logToken.Dispose();
            Console.WriteLine("(log handler disposed)");
            DomainEvents.Raise(new ScoreChanged { Score = 20 });
        }
    }
}
