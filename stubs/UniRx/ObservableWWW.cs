// Stand-in for UniRx's ObservableWWW: a real HTTP POST by HttpClient, its answer delivered on the game's loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// Posts through one shared HttpClient when subscribed; each finished request queues its
    /// delivery tagged with the reset generation it began in, and Deliver runs the queued
    /// deliveries in each frame's Update, dropping those begun before a reset.
    /// </summary>
    public static class ObservableWWW
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly ConcurrentQueue<(int generation, Action deliver)> answers = new ConcurrentQueue<(int, Action)>();
        private static int generation;

        static ObservableWWW()
        {
            EngineLoop.Update += Deliver;
            EngineLoop.Resetting += () =>
            {
                generation++;
                answers.Clear();
            };
        }

        /// <summary>
        /// Posts when subscribed and sends the answer text, then completes; a failure or a non-success status is sent
        /// as OnError. Either reaches the subscriber in a frame's Update, as Unity's main thread would; disposing
        /// before then cancels the request.
        /// </summary>
        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers) =>
            Rx.Create<string>(observer =>
            {
                var cancel = new CancellationTokenSource();
                int startedIn = generation;
                Send(url, postData, headers, cancel.Token).ContinueWith(task => answers.Enqueue((startedIn, () =>
                {
                    if (cancel.IsCancellationRequested)
                    {
                        return;
                    }

                    if (task.IsCompletedSuccessfully)
                    {
                        observer.OnNext(task.Result);
                        observer.OnCompleted();
                    }
                    else
                    {
                        observer.OnError(task.Exception?.InnerException ?? new TaskCanceledException(task));
                    }
                })));
                return Disposable.Create(cancel.Cancel);
            });

        private static async Task<string> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken cancel)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? new byte[0]) };
            request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            foreach (var header in headers ?? new Dictionary<string, string>())
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            using var response = await client.SendAsync(request, cancel);
            string text = await response.Content.ReadAsStringAsync(cancel);
            if (!response.IsSuccessStatusCode)
            {
                // A non-success status fails here with HttpRequestException carrying the status,
                // where UniRx sends a WWWErrorException.
                throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
            }

            return text;
        }

        private static void Deliver()
        {
            while (answers.TryDequeue(out var answer))
            {
                if (answer.generation == generation)
                {
                    EngineLoop.Call(answer.deliver);
                }
            }
        }
    }
}
