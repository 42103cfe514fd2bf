// Stand-in of the phone (the console host that runs the app headless): the animation clock. While an
// animation runs, a frame every 16 ms on the main thread moves it on, so ScaleTo and the like run to the end.
using System;
using Xamarin.Forms.Internals;

namespace DalriRa.Host
{
    sealed class PhoneTicker : Ticker
    {
        readonly MainLoop loop;
        volatile bool running;
        int run;

        public PhoneTicker(MainLoop loop) => this.loop = loop;

        public bool Running => running;

        protected override void EnableTimer()
        {
            var mine = ++run;
            running = true;
            loop.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (!running || run != mine)
                    return false;
                SendSignals();
                return running && run == mine;
            });
        }

        protected override void DisableTimer() => running = false;
    }
}
