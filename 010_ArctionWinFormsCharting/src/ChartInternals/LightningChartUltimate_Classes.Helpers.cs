using System;
using System.Linq;
using System.Text;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Reflection.Emit;
using System.Collections.Generic;
//native imports
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;
#if NET45
using Arction.RenderingEngine11;
#else
using Arction.RenderingEngine9;
#endif


#region Using Directives

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.TypeConverters;
#endregion Using Directives

#region Classes
namespace ChartInternals
{
    internal static class ParallelSettings
    {
        static bool m_bSingleThreaded;
        static System.Threading.Tasks.ParallelOptions m_defaultOptions;

        static ParallelSettings()
        {
            m_defaultOptions = new LimitedParallelOptions();
            SingleThreaded = false; 
        } 

        internal static DegreeLimit Limit;

	    internal static bool SingleThreaded
	    {
		    get { return m_bSingleThreaded; }
		    set
		    {
			    m_bSingleThreaded = value;
			    Limit.MaxDegree = value ? 1: -1;
		    }
	    }

        internal static System.Threading.Tasks.ParallelOptions DefaultOptions
        {
            get { return m_defaultOptions; }
        }

        // The default options under the name the chart's point colouring uses.
        internal static System.Threading.Tasks.ParallelOptions Options
        {
            get { return DefaultOptions; }
        }

        internal static System.Threading.Tasks.ParallelOptions CreateOptions()
        {
            return new LimitedParallelOptions();
        }

        internal static System.Threading.Tasks.ParallelOptions CreateOptions(System.Threading.Tasks.ParallelOptions origin)
        {
            return new LimitedParallelOptions(origin);
        }

        internal struct DegreeLimit
        {
            public int MaxDegree;
        }
    }

    internal class LimitedParallelOptions : System.Threading.Tasks.ParallelOptions
    {
        public LimitedParallelOptions()
        {
            if (ParallelSettings.Limit.MaxDegree > 0)
                this.MaxDegreeOfParallelism = ParallelSettings.Limit.MaxDegree;
        }

        public LimitedParallelOptions( System.Threading.Tasks.ParallelOptions origin )
        {
            this.CancellationToken = origin.CancellationToken;
            this.TaskScheduler = origin.TaskScheduler;

            if (ParallelSettings.Limit.MaxDegree > 0 && origin.MaxDegreeOfParallelism > 0)
                this.MaxDegreeOfParallelism = Math.Min( ParallelSettings.Limit.MaxDegree, origin.MaxDegreeOfParallelism);
            else if (ParallelSettings.Limit.MaxDegree > 0)
                this.MaxDegreeOfParallelism = ParallelSettings.Limit.MaxDegree;
            else
                this.MaxDegreeOfParallelism = origin.MaxDegreeOfParallelism;
        }
    }

    internal static class EncodedData
    {
        internal static string Block1 = "eWEDQCwlbzA7WkYyZDkzWEAhOyw4dFAhaUY2IyUkOlFNPyBpJDdIIyo8Y1YsOFlAVXlwWiVVUTBrKy0vX107X1UgI118dFUscyUha1kjeVYuPFteIVgkV0FMWH9NIV8hJVdBIyU0VTNDIW4nTCZNFFRUIiNyX1M1JCFDM0E1IyUkORlQRHohelM3Z1E2KV8jSCY4JVdBIXpWPEQlYVYgJyU2JUYrLnlGTUJ5IVFafyUlUFZIX0A5Jl0hRFY/Q0VaWk4wbEkrLHRyIkRnOzooVkIkJ0FMMSUhKCwTPn8kJyUmPVpEe1UzWnUvJERbNUFwJ1pXFHE8JVVffzcyMyJ+MCJ3dnMhKShFR2NxOEAkJy91QFhwIyIhRzNPU3AyW2gxOm1iXT48bmZwVGM5PSJUIyMjMCMyX1BGRjxYcDo7XiJ4TT1gQjMlX0w3LnwtXl8icH09bDpnAyFeRyBKJCRVIj83Mig3IT1BZg==";
        internal static string Block2 = "PEI5QVheWikgaFg0WC0iflo1bUotfVxAdktIICIlOkpGPjI1PiEkKSUqOi4mKil3UykubyAlJj8rKzUlOFJYVEhAbFBRT1E+dH4zVCArOzhpVztEIyQpJj0pKioiLiI9NSs0RT09RUU9JUU9dF5NZig7P2pVYjNSZWV8QnBcZUVobGIgcUg+cUZQMkQ0aGNBK2Jﾡ ﾾ ﾿“ﾣ ﾾﾗVlIk5BeW5cdlpLezNVXjFxdlEzdTVyIiJBdWU3fzZYcidWYyYlLXNzYX9hakRdW31WWBSDITk1I3wqMSlDQldYJVRjPEAkPiIoNC00OCMjIiAiX0JaZkFybUxhVEJZUEw7SlNfRWM0ZjVaT0Z3clZvLmRkOz48KT4jQEFTVWRVbTZBX1pyTipTUFk4dlM5cyA1WVdcPUJVTy81PCs4fjxsOT53VGhTSklWXy5RPGZDSFdaQiUlM29ERDVGbCpYJV9yPjRodlhudEdrSGgwZ01PRkdBfzQ3QEZ6WUlxJCJZUkRDV09FfUM3SDs8NCUiIyMhIyEjZVQzekpcYkUuXEE+cFglW0QuIX9QWURDO181KCkpVlU5JSYmKCh5JCBsKz13dzY4Y0dWdjlKW0dIPFU+W1EpM0RaQl9NXVhTRCIiNHcpLTYgJilfeVZUVEtfQ0VxUEdUX1teUUhRSkI0JDc+a3FUXmtaKzsoJ2B3KyMrJyM4JSMvODlZNjhQUU1GY31QSlRRQXdoZThTRFpZJCh4RSRlVWNyd0sgOkhUTEJVcFRXW1kpJGhyODpZQitwcypzVz5kTF5WWUYrKiwsWmZ1d3p+MmxwbyBJb0F0RTxnRCkxIyIwQTs5RjhSa0Y8LEE/bHJLZ0U0QWo1WFxxXmFkbV5dJ1pbKyMmUSIgJyBsaGBlVl55Q1paKj9OUiAlJVkzLFVaaUBMSUJjTlM4NC8kZCIhJiEdOlY5NiQmKSkpIyNaTjQ0MD13UyY9KyY0VU97LTpiVTtgUVNiPy5RUXRgKyFQKUB1XzBuLi5DNzsuKFxXZWY8UiMgWFEtaztlPylzRlpTNlI6RV5ZdS87Lzs9OkhnXUZRZVBtXUNyRydyc2tUNnJibl11O1FRNl85LitpSSo8JyMjIyAsOEZGSkI7Xzs/fmZTVCU2RklYN1woKSQ8OUdxXV5TZj5ITiI2Qz87IyNRfy8+KDc6XFlmIyAoJigyQGY6WEFKX3RrKD1tNFRWZGBhYmc2NFt0R0Y7JSUlNTpRQj5bYjMyLHttalJYfiIsK1ouOygzOEk9TCQkIDspNWRQWVZ0TzBTbERSWUdBT1JyYE5KTzdycjMpJCkiZERNVTMkI2guK1s2U2RXXVVXLCx4a0JDWDRTZjg4aDk4eEE7Oj9KOEREPVJIUDddZlNlSCdLMkI1PTolI3t5TTY7KlxwKykpKTklKSUiI3d3WVkpJCQkdiclbi4qLHNxP1VRKkJ8X1Q+VVdyS1hXWl92ZnIlITlQZ1RiZik4cDsoZykjXFFjI2B1MlpXLkdBPV8wYWtfNC1ZWmlJWUZTdWFaPkI7NkdCUkpLTjdNeD50NkgjJEMjP0lgRTM4JDZXOFM8Tj4lQkU2TkhJSjQ7Mzd4JkdDNUk1JilpQVNBc2clIm1wIUBMRCFpO1NJVTtoVT9VWSokVD5gKFJCICMhWltUWD5RPVEvJTBEb1RlYWZ4VCMrJCFxXlZVXlQtVCspKyUpKz1NJDc8eTs3NyMiIyFsMkghJFE0flo2Y0QvLjQhITZBYWg9clV/YCImJw==";
        internal static string Block3 = "PEI5QVheWik6PmVoYTNYJV88Y1IxY1Q3JkJcc0M3SzBCUXwvVEc5NDk8WHY4WF5ZOV58JH8nIS1WU0U7VzdMNUdWYUddb14xY0EsQy4sajkiPX5AeDV0JFc9Y29dKCwnTygocHV3Jyo8U1A7WDI7NSU3JSogNyszJ0QnNydEKHQobkcpWCkowz0rdiwof1pgMic7W1x/PEEoTFNfKicrKCguLSw/enYtXl8iLThvMSZyKyhZU2ZQeWR3IVBcdH5tIDI2ZGdtYSUoemBjTkM6Y0dGJiIuLFhFPDA6IiIkWD00WD5AWyowb0R0PygtIzEpeyQoKCoqc1JfSkZCX3VqaD45PjkrfSgqKlYsKCN8a3kmZCEhKDIqOylJPkdpUyt7TjplJiYjI3hbRGBYbEw2JiI2Ly1cVE8zckdISVQjJCRtOFZPViF4cSVuWTB7byghIVAubSllI2k0T0tyKyg7bV01e2BXakpcLWI6KVM/WHBqciRbVVJVPnFpVzhYdyJSQ1F1RFwkYmdrXVQ7OSEhJSEjKUE9MCEiJCQjISFPQDQyMiFgRk9Tcys/QURLOSsjKW11boBCQ0lZWz5SQkVOZ0RsSEw4NTs5NTZOQSMnIiUoKCgmJkpAMzZEOy9YdzhkRFd+OiAsOlk9QVBYTmVqNm1NO0U7RU8+bF9SYkx7MG5POTwsOkc5TSQjJ1ZPQj4iIz5rYEY2UTViR0pDaV9wOSo9NTwuMTtVT0lJaEhcN0pKProyQV9pc35MKV9Dc0VALl5MLXwlJU1UPiVCJTxhJy02QkkzWENXU19GXiVjOVE8SFI8J0JfZEpLdGBaZlYoaFFYP20jIU9Bfyl8Q2BgOSckPTlxPXU3dWw4ekJOZFZNXDhRZUg5cEZsIyAlJyUiIT0/Sk0+XzA1dic7ISMhJyogIyMpISt7b0Qnc1IkIyMhKCskIyJxLSEkMDx1ejZCOV49fl9HQz09QzsxKCRwIyR5JybriSNtcyAhRUAoWzs7Jyk0PTIwVVZnSGImIiI9ZDY7IVtuW4FuI2d1T1pjNllqWlEuQ1d0OzxOX1BkKFo7VWNQIlBWaScldn1VS2NZI1FTbzsuKTUhPmtyfCh6eTUhMzIuKXsjIFYuLixxbEljUyFbJzkjVkItWis7NEMyTn5URikpIjV3NEBGQkJURGckQkdHTCZAV2JSUVZSUVFgVkdaNzE2KCMjXk5Mcz85NkdQMFxtR1hjXDBlR11lJ2NxIlYtSy1VMytLL25mMmNjI3pmOzwkICQkNDAwMDhmKH94RUUyNE9NT1V4KCBHYkg7UGZmemZxUFM8IiRzcz47ZE1RI1JsQmQjdShhOk84Z14lZG5+XHZrfDp0VF9oe096dmIyLig4NlozLCEhPGhyPiMwaU8xaGBZYy1TS3JOSU11fjxIT0w7fjM3JilJIFhcS1VmTjlYWVheTUdrVDlZKCFeT0w6XGc7fzZ9SiRKPD5aQFlQIVxSSjcjIyBxcm9QQ1ErT3ZTOFNaSUhLOGI9Nyk0aTw5LTl3JDhjcD0lJHd+d2xceGZIZGJdVWNcSmZcOWBwNHZFS0hqUk9nZzs8O2g7SnV9aFZSciI8c310c2N+JHtWOVhZOlhJP1c5Vk07PTlTUElUUElAUV9JZ0ooRDJ+f2x2UyF9fSI8NFktOkwrKzQyISk5JC8kISEhOyFGIyN6ICZ3cSEhZFMhKCMoWyoodm9eRXtfUCcwPSU7NiMjJC4kJCQtJCT8LCYiNCMzJDI8JzYkPCtgJz9DdTpTPWQga2JGTjMwLzN2I1xXVEBGTiYkJCMhIiNkMUUhJzwsQV9keUshPnQ1SUtWYVBSKyUpWkMxUFlGJSwoTScoNSFRQVo4dFEoR1hLSzM8PFBDYz1wKFx7ITUzIyhdLyZ1VFNXbyMobCQpdnp/RnNxTnw9cTx4Li0nV2FRWywoTSxjLDVMJywiKUtaJy4nLz42IzxfIWEnalwwZmMxJyQzIyQhWihzVmdJVDN7IkI+TUAhI0R1IUEmJWdTX0NDRFRUeDhESVRWQHohYWxzV1tJa4FTMHJROUYtZkhyW00tb1EjJD8qKSh+XDtNNTY2KHpTLU5cLjpiVHU/QGwzSWYvI1ZeTVlIPTltITEkJiEiTV4mZ1otOzIwJiMmc0cqKSgjfFtEOVdlNzhLJFZGYz1kUDJSP21OW0codXZZR3xdTCYxUj5KVkAiYG9HQyZ6IUZ1Mi03Pl9NKFE1TT0vXlgiRSEhIyhhd1BKSkA1bTo6aTooVCokJCQ+NUMkcVNoRm5Ec25WTE5IN2ExLS14WV40e0c6OTFxNF88MSprTWZmITRcIy4uPktYJC4tbTxMWUQhLThC";
        internal static string Block4 = "PEI5QVheWipIdmQ7JDp5JD1TMzhdc042KSQlQ0QpKyp2RVJDcmxMZkAoKiM+bC1OJiYkckIkIkplYFlfcXNvPWhrLXElKj9ibHN2dTM7Olt0LiAzcntGS0wvLUY+N2pzI1ozeiFlIXElNUNGKnl+YCEsLC4+I14/bSh4NkIzJyEuKFovYHMtclZRIS02MzEoP2Y6USUmVisyTV5JJCQtUUpCKi1aK2xTNSAlI05BfCcjIjgxKN8iPzxbSGs6ZDI6fjU+JDV+KlkxWV1CKSFYPn0hPFh4PjE7XU9jKiJ3c1xUJD4nT1htPHAmJiVtflV5eWlkXX03SUNsdG5vKSMlfVNYY2hZWl9RL3wnU2N+cCk4MGdKTGg9IyMoNlU8NUxCaDV7SFd0I1lfUj89Xk05dGtcaldlUDNcXyZHMl1Jc31PXkg8bjErVUZDKHZxJSNPQ0RETUgibCM0LCUkIyckfiAoKZk0LyYmOkQoJycpJiduNiEmJyAhICJ3d2l4Jm5zay1jdGspKG4zNyg2MDdzLHwoPT1zPiYpeiAligc1KCgiJiY/N3B3PXZFISM5IypCISo2ewNgW0t+Nig+I19kIzo9LzpGOkZLWHtIdj9gLHtSZEM2NCN5dXMgJSEhIiIiPihsQ1FOKSU7eUciYE8gOUdPa1VPPkEpYk0qOkpyIylOcHV3JyNzeWRkR2QxKHZpU11fNWxMaTo0fAI6Uk41Pk9FP3pRQ1pZYiwiISMhISIhIVI4NCxmbSkkJSN1WDsxWEg3XmtqNiQlJTgwUHIydSJnL0pVRGZ1YHdEUmo1ZFJUTVlEXWFtTXlKETQ7VkM+NSMiIiF7PnJVTjdJLS81fnp9N2pdMyIYJ1xnNFtLSnRlcmtKUzxYXVhaUndoZVtYYn5Va0xBK2g7dihgX0VQVyFEOS4wTktqcnYoe2JsaiB6KDkkJSgqKmhcUkowfhsqKD9ib1RMRyskJCh3K20jIysiMR88cyQeIy44ZF9ncy98P1poR0lOSmJkIFxsOW0kITF5UilhQzFrNE5Ddnl6eCZbXXglMDBzKjk1UyRXV3hXUjM/PFh9PTglJyVtdTg7UEg6Uj9hcm1hVkkyJiNpak1MMSBJWWF3NWc6ekFtIV0kYzlPMEFpODNWT2A/cyhJT1tiUTApKlJjZSRlI19zWygtLXMiM2QqVzAkLi9DLCMuNydfXkA6PloodllqYUJcM2I3bGtjaj93WEtBTFBNPVY6YyozW0FhJTlWfCojfig0cyR4LgpxLitKVjpHU0h/b2RMTSMpLWkoX08+Vzw3cH5OdX9ablQ9XHVlc3oyT0RYXV1gfFZpdlgkZjQhNW4td2YkMzs0Nnh6Y1UzVFVrXygsPXhWen1NJSg6QCheTj5EI2NwRFdFJWg5JikxNj5NTCosbEhwV0VNXSZelTNBcUj3/49PpD6loleCOD84PkA3j3IIXq2z2/uLqDZPj3IQv7roNqoUgzJSLkwcMjV6l7XBlHMii9+bYSW6LvpndPBb2keBO9xKtYhS8kh5H3FlxznpL4xF3oxPQGFreKUfhLPFJjedzA==";
    }

    internal static class EncodedResource
    {
        internal static string Block = "vS8fIyMjISAuCcgEPThgNiEsN1luelomKz1BNyI7WmM9QiQhOkZELiYkJFV+NDQqU35NWHFSUk5/UDVRPCBkTCt3Vy4+REE8MjMiJCg9c3t7LTJEYkc7Qk49fi1XPy1UOj0oZig9ZiwlemguKTEiP1pELStsK046JCAhSCY6XylaITtLZjs+dVx3emMrQik0OjoiJCE0JWB7aXkssSEoJn5yR21/R149P1xWPSo6cCg+KD5/bnB6amkrNzkjISULcHopS3RTSyNbfW4jamFfKSc3LTokKyMjNjMzIliKcCg0IltqW312VzRkaikzayhzdX1cYG97fmplZXZ/e2otfTJaeVUvLXl3aSY8b0duaCU7KSFOXEwiIyYnLT44dxRaWjY4T1tMWnJaXCdwIyEsJDAkIyEiJSMiY+Tk+M+Y+OX4JijIbHR1M3JqPT8tb2tudys2PiciGDZ7PXldQ3VAaSsgJUt1JUtZbUY9Jm8tSllvdGQtb2FVOz13WldaV2YpWVVjWH1eVTBIRDIyISQgWk9gbH1tblZfbCMpICE3LTc0b353dzZsJK+RKVFzbmBTBTY8XUBMcE9iU3NtWWwnLHtFUBI1Nzw9XXR6XC10PF0nNDBDe3BrcCIgUnRvJzspOyIiJDBgZjJ0Q2NQOSM2NXUrbyNia241Z3B3anZ2a1BycXMuQF97L15kc3ZDaCNjTVVTOFpPLUxFPSpcYF4qXSsjOiwoTHV3fHdjenYscWEhIu6G1YJKUyMqSkdlb19jeVMqeSNlc3N1VGBXIiEmGzg7NDYtJyZyS0QwJE9vdzdPej43JCg0KTU0Kys3IldyIyApMCl8R1M1KEB1LkNDUjk0KytOMS0jJCQgOSxLVDAwMHUtYDF6bDBSV0o8eyUxJy9uPnEjJC8nSjAlLygoITY1M0lnVzp6NDk9OjZ8NzsxMzozdls2JSN+dlh7IyMyPj84d1M9NidHblA9cFQyKyJKVGFyPFNiPC46PD4kKCklYVUhJCRGXHRaU0thcVIqQEx6OyI1JTUuX3JHJyl1JyM1P3Atd3dyalhMNXUicGw6NENiKDkhIzovPj00ICELNVB5eG93UV48fisiMCk2OEE+SCx+MD80MUxpTDgiVTcpPCxVfW5OeVVCK1c5aTgqeCpUIUheYG5CO0ZsXG9dcVd8XHheOiI1NiIjKGQzRzMwIEJNKEo8MSVhImwkdk5rU1dnMFI3QFkpeyMlKiIpISErIixcViJaIy8wfVtsakU6PH1kfEFTZGw7X1wrIFFEckNIeVI/c293dmszXnxDQVM7Z0k3XkNJa29/dD8qZHVkRi1kY2Q1QUZBVlZYVlU8WFMqVFdRPkRBKTkwPmlTXFxbcERJaXloenkoX1FabVk4N15JV3lAM2VHW3xMfHN2YytGMi08NSZmbSNcflA7VF1AXUk3JT08W1RyZSR1MD4+LFxdNjU/NSxiMCh0KmJmImZHYiUwLyhSUyt6eF42R1AlMGNkVFpVWGFqUy8lX1U4QDFxen5XQHg5JyxYWVpYanckJyUlK0RCSUkoKig6c1xzfF9xXXMlcno6eVk0MDA7ITslc3NHZyMzMkdEaEJvOz43ZCpiRj9COiVpYz9eYEtqZF5FMzJTLCIun2F3Tm5dOkd5TzZnWFNya3NtdGRzVD1bWy04RDVAIzknJCI4MSU2JSZgMid0NF9WUk9CT1p5NTRkaCw5egFJdTpqVlJ1RDdGVUkieSo4KXZ4M21sV0QlLzV6PUk6XSJWIyQlREspMCtxDYlSYyMjKCY9fTYwTDhxN25ASzRuSHdHf1A4Ols3XjZxfl1gbCh2K0t6S0RWc0AiMCkoUSBdUCMlaD9NcD49dlE5RCRtNWppeVYzKWZPZzUjJCIjKTwtMjUlNSAkY2wsLCtOUms8ZCo6dFxmWl1MWyUoTzU4KUdLc3B6eDsmLSw5XDg7PiAoIiokPFw4JTo1dJtdQSppd2PRdEd7akdRMiV+fnQ2SyhmPVhqbE9eK3BBeVBUP1Y5eTpZWiM7Mio1N2dlb15mY29ubW1GbWA0XnBdZmU1Z1NtKDE6eV0ldU1aUEpOLlowaGgiN243LEhLUkFRTz0jKDViRGtxX0ElVHw5OEU7UTw6PWZ2ZCQkKy9oaFd/ZDx8NlRCQmcoUzZCOGljfV1dfCshcSooMClMXEp0e15NIWUkNjcoKCgwcSggdlFfYlBuWnBmYjpaRR13X1NPPldQbTxHJ3FmZnl3Xmd0RkM7JFRzJVJEcUU0UVIjUEFEWj5oXlgrK1wkV1R0WCt4eXopTyt7KV9BQ1wjJyhGVV5WclhYNyR5SUM+JCFQV3wxfnN6czZ0dkl3XzE5azhvVnEoX1c1X1s2JCAvSV4gJXJbYCt6K18hdzAsX3woOTk0WHcmIltgaTsvcGclN1NFT1t8WzpCckVbeno4OzJpOlAnKjFcc3koOi8lI19FcVZxK0ZzKCBSVXBmM2ImXylqJWAqKkB0YyowP2MsMkotKi0/KlR5U15nS046S30oNiJBd3hkYyYyODpYQV59KFlXOVxBfkNxeXMiWiNeLUJhJypva3FWf1E5bHhoQzhBWyg1cShLKzkqNSI7KCAkJF9xfDI/cz9RVCF2XzxXU0IudHZxIiJ3KCBAO2xTKiU7NA==";
    }

    internal static class Assertions
    {
        internal static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new System.Exception(string.Format(@"failed assert: '{0}'", message));
        }

        #pragma warning disable 162
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void DebugIsTrue(bool condition, string additionalInformation)
        {
        }


        internal static void AreEqual(double actual, double expected, string message = "")
        {
            if (message == null || message.Length == 0) message = "lhs=" + actual + " rhs=" + expected;
            IsTrue(actual == expected, message);
        }

		#pragma warning disable 162
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void DebugAreEqual(double actual, double expected, string message)
        {
        }

		#pragma warning disable 162
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void DebugAreEqual(double actual, double expected, double delta, string message)
        {
        }

        internal static void AreEqual(long actual, long expected, string message)
        {
            IsTrue(actual == expected, message);
        }

		#pragma warning disable 162
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void DebugAreEqual(long actual, long expected, string message)
        {
        }

        internal static void Note(string message)
        {
        }
    }
    internal static class DebugTrace
    {
        #pragma warning restore
        static System.Collections.Generic.HashSet< string > m_tokens;

        static DebugTrace()
        {
            m_tokens = new System.Collections.Generic.HashSet<string>();
        }

        public static System.Collections.Generic.HashSet<string> Tokens
        {
            get { return m_tokens; }
        }

		#pragma warning disable 162
		[System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void Write(string val)
        {
            WriteInternal(val);
        }
		#pragma warning restore

        internal static void WriteInternal(string val)
        {
        }

		#pragma warning disable 162
		[System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void WriteFormat(string aFormat, params object[] aArgs)
        {
            WriteFormatInternal(aFormat, aArgs);
        }

		#pragma warning disable 162
		[System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void WriteIfEnabled(string aToken, string aFormat, params object[] aArgs)
        {
            if (m_tokens != null && m_tokens.Contains(aToken))
                WriteFormatInternal(aFormat, aArgs);
        }
		#pragma warning restore


        internal static void WriteFormatInternal(string format, params object[] args)
        {
        }

        /// <summary>A debug-build failure report (the 3D camera's unknown orientation mode); nothing in a release
        /// build (written for this build from that caller).</summary>
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void Fail(string message)
        {
            WriteInternal(message);
        }

	    #pragma warning disable 162
	    [System.Diagnostics.Conditional("DEBUG_OUT_ZoomToFit_3D")]
        internal static void WriteZoomToFit(string message)
        {
        }
	    #pragma warning restore
    }

    /// <summary>The debug trace under the name the 3D camera calls it by (written for this build from that caller).</summary>
    internal static class Helper
    {
        [System.Diagnostics.Conditional("ARCTION_DEBUG")]
        internal static void Debug(string format, params object[] args)
        {
            DebugTrace.WriteFormatInternal(format, args);
        }
    }
    internal static class DebugFileLog
    {
        public static string FilePath = @"PDxAQTxVcz0mIkNwXiZ5e0ctJjhRYztuWVYhPjI7PUUlKjRSfGgxfFhuXkxoK35WWU5JWjFAWXRvIjk2JyY2cUA2RXZZdGI1NSFVcEg+Z35dfi9LYTg1YjJAMD4+LG8jLEtpSllTKy5iV2ZdNGt9WV8qM0FKNl4zY39aZ10uZUtrQm5mPWhlMjkmaSo3Y3F+ZWU6JUNVYGJxLio3ey5rQlVkVnU6XzZSZFFePEQ1LEx8cWBsMjc6ZWlsYzVpdT09RUdfS3g8S3olMjIxT09LS3IvSDoqe0c0ODglS0IgUytFIWkhfV9NaUZKWUktPk0uMFhaQScmLSpZbDU7NWx3dnZsOlN1ekUpXmRLMGQ5Zk81alNDfWM5I15LX2g6ODt8cTRuckw3O1lzTDpqQlVwSElXPGMjOl4nKyQkIyIlISEmODEtfS5LVSQpPDF5QzQqKVR8azsyYSM0X39hQGs0QC9AYUFByCRrPnIwYmYsJjV8c0N5X0MneXlXdEg6K1plIG9/SitSJ0l5K2spVX5aNldTeFZTfn9cLXs5TjE1JSojYltBKF8lZzdObUNQXSskTGN0I3RSaEx+b09jWyttRGBSdkchaV9gJUMtb0csdno4MTxbNyxBdlRddXk8JCokLmV0eWE7PX1Yck4zIUYlWkFwRX9WZjleN0lrRiRATly5VFhwSFRyTnZzYmo8XnA5QTwhXDw4WklJVHctVy1rdytZdyN4cUt9RjpwQUJTWHpbdF8/fUYua2shfiVRN2ZjW3VfM0QjYlNiM1EpaWAkc0NiNiA/eT5+LWgsO2syTEtbUU9+d3ZCIkBqKGNIIWtQVUY4aDc1PFQ/eDhfLXVePlRONyRfSyE7JS4tVlBkWGw/PUonanxPST89YiZrKHwpYUp4Vi0pNy9ZU1g9IVQ9elA8SUJvIlBuIil0Q2R2bD10Li1dZCxnZndjPlgrSCFSe0dhJEQxbVorXG51fyd0blFGTH5XdTFyOVtrcVYrOWtMblBPImdqIWBcaF9samhqKD0+JjszR1pCW3wvMmBlIzk4IzZfZjcyVDVyeWAzO2tvazRpV1t1c14uR15ZWDJzMEhpV1B7UVFtbUBpRXUpJysiQDM+RSFrTDRvJCFGPW5jOH1PS1oqPyMyblsldyAlcXFjJyZ4bidyZyAiSWchJVczcFhMZkA+XkJpI0djYmo7aHoiIl5penZ1JUw3MCE1WGIhJC9XMEE4JCtUcnJ8alxGP3RKfFxHWmE0LH1oXkVLQSRjQVh3ZVNhQFN1XlVrSW51dF5rUWhMeEk+fiYpQj5TcWdSPyV6c1BmayEkVWlgZ2csOndGV3h/dWwwej4oaUpdJSd3emJsVkxDIn0lSHV9JHJnJVVbKiVrbytdcyFJISpBSCghcT8gVlU1KVJzIlJnZm1nJSwwWHV8WFo3SUx5aERBLkdocH8teXlCI2lJcDdSfW97fHZsY05FZH56P3loLVlTdUREfyFhJkBlVWN1eXRKeXJUQG1ybW9uSG4wc09mXiN2Ynh+JiN6LXAsdGEkXHAvTCMhXyRcLyA7IDk1b2xjeYU2ZT1EVTk3bFhcciokKlw2e0w0cl5UbGZwaiVYSD9kVW1MV30tflhUN1NRYll7Z3k5X1hzX0NZZGNlcyNkITlKcyl9VHRzcGMqQWAxS0N+f2ZowF9aNm1zRjhANDdRRGFEPDArTURjTEBPdVdyYnlBZWd0aTlObSBPbkNtZVlEXzk5XCRSSXslKUxqQTBlO0hNVUY2QUZwQmpLYCFgKy9bIzZdemE9YWhcaSYzX0s1WTZyX35qfWdgdDI9c2s2Zl1jSDJfflxQeHFOSCR9X25RSThzRjJydl9NcWI2Tk1aMyR6eSFySWBOPCNgR35zX0Y0QUdOfTRpZi8rUy1EcFthX1YtMn9XXlQzIjFtL0xHWXl/WkVJflV8QmRpaH5hXUAidGMkIlRZXV9LV3ZaVS4hYHZzRiVGJ0IvdzZRPTlhfUtGI0wlYX14Xi5Cb28lY3pgdlNWSX45IzIhMiI1JiVqMD1PckhdcENNLS43aX47SDl4enYuUy9ZNDh8cW87eGVrczlmTl57d0g9aTZRXlN1RSM3YzEiMCIkJj5oRkg4XytSZmo1UT46fFtLWjMoWWIuLw==";
        public static bool IncludeTimeStamp = true;
        public static string TimeStampFormat = @"bWRkJSB0dCB5eSB8IGg6bW06c3MubXM";
        public static void Clear()
        {
            if (System.IO.File.Exists(FilePath))
                System.IO.File.WriteAllText(FilePath, "");
        }
        public static void Write(string mes)
        {
            int startTick = System.Environment.TickCount;
            bool written = false;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (IncludeTimeStamp)
            {
                builder.Append(System.DateTime.Now.ToString(TimeStampFormat));
                builder.Append(" | ");
            }
            builder.Append(mes);
            builder.Append(System.Environment.NewLine);
            string text = builder.ToString();
            while (!written && System.Environment.TickCount < startTick + 1000)
            {
                try
                {
                    if (!System.IO.File.Exists(FilePath))
                        System.IO.File.WriteAllText(FilePath, "");

                    System.IO.StreamWriter writer = new System.IO.StreamWriter(FilePath, true);
                    writer.Write(text);
                    writer.Flush();
                    writer.Dispose();
                    written = true;
                }
                catch
                {
                }
            }
        }
    }

    internal static class DebugBreak
    {
        // declared so it is explicitely stated that we failed the debug test: debug routine triggered.
        #pragma warning disable 162
        [ System.Diagnostics.Conditional( "DEBUG" ) ]
        public static void Break(string memo = null)
        {
            System.Diagnostics.Debugger.Break();
        }
        #pragma warning restore 162

		#pragma warning disable 162
        [ System.Diagnostics.Conditional( "ARCTION_DEBUG" ) ]
        public static void Mark(string memo = null)
        {
        }
		#pragma warning restore
    }
}

#endregion
