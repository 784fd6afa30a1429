/*
 * Holds shared, process-wide settings for an animated talk screen: two phrase lists and one group
 * of fields per animation. The phrase lists fill in defaults on first read, and txtWordText draws
 * a random entry from Sentence. Most animation groups give a resource path, an interval, a frame
 * count, a frame width and height, and a loop flag. Everything is static and publicly writable, so
 * a value assigned anywhere is what every later reader sees.
 */
using System;

namespace Bll
{
    public class SystemSetting
    {
        /// <summary>
        /// Backing store for Sentence; it stays null until the getter or setter first touches it.
        /// </summary>
        private static string[] _sentence;
        public static string[] Sentence
        {
            get
            {
                // A null or zero-length array is swapped for the five built-in phrases, so readers
                // always get at least one entry.
                if (_sentence == null || _sentence.Length < 1)
                {
                    _sentence = new string[] { "今天天气不错", "放松一下", "见到美女啦", "放假喽", "去逛街" };
                }
                return _sentence;

            }
            // Any array is accepted here, including null or an empty one; the next get then swaps
            // either back to the defaults.
            set { _sentence = value; }
        }
        /// <summary>
        /// Backing store for Suggestion, with the same lazy default rule as Sentence.
        /// </summary>
        private static string[] _suggestion;
        public static string[] Suggestion
        {
            get
            {
                // Null or empty is replaced by five built-in phrases, so the array returned is
                // never empty.
                if (_suggestion == null || _suggestion.Length < 1)
                {
                    _suggestion = new string[] { "试试这句话吧", "看看今天的运气", "今天的热点", "换句话试试", "漫画日记" };
                }
                return _suggestion;

            }
            set { _suggestion = value; }
        }
        /// <summary>
        /// Returns one random phrase from Sentence on each read, so two reads may give different
        /// text.
        /// </summary>
        public static string txtWordText
        {
            get
            {
                Random r = new Random();
                // Next(0, n) excludes n, so with the five defaults the index is 0 to 4. Because
                // the Sentence getter never returns an empty array, the index is always in range.
                int start = r.Next(0, Sentence.Length);
                return Sentence[start];

            }
        }


        /// <summary>
        /// Empty constructor; every member is static, so an instance adds no state.
        /// </summary>
        public SystemSetting()
        {
        }


        /// <summary>
        /// 头像系列
        /// </summary>
        /// 
        #region 晃动控件位置 resource

        public static string MainImagePath = "/SimsTalkResource/SimsTalk_s/ksdh.bshn";
        /// <summary>
        /// This group and those that follow share a field layout: ImagePath, Interval, FrameCount,
        /// FrameWidth, FrameHeight, IsLoop. Most use a 720 by 350 frame.
        /// </summary>
        public static int MainInterval = 50;
        public static int MainFrameCount = 38;
        public static int MainFrameWidth = 720;
        public static int MainFrameHeight = 350;
        public static bool MainIsLoop = false;

        #endregion

        #region 对话出现

        public static string BoxAppearImagePath = "/SimsTalkResource/SimsTalk_s/cxqd.bshn";
        public static int BoxAppearInterval = 80;
        public static int BoxAppearFrameCount = 8;
        public static int BoxAppearFrameWidth = 720;
        public static int BoxAppearFrameHeight = 350;
        public static bool BoxAppearIsLoop = false;

        #endregion

        #region 对话静止动画
        public static string BoxStaticImagePath = "/SimsTalkResource/SimsTalk_s/jz.bshn";
        public static int BoxStaticInterval = 80;
        /// <summary>
        /// FrameCount here is 1, so this animation has a single frame.
        /// </summary>
        public static int BoxStaticFrameCount = 1;
        public static int BoxStaticFrameWidth = 720;
        public static int BoxStaticFrameHeight = 350;
        public static bool BoxStaticIsLoop = false;

        #endregion

        #region 准备符文

        public static string ReadyImagePath = "/SimsTalkResource/SimsTalk_cbn/dsctyb.bshn";
        public static int ReadyInterval = 100;
        public static int ReadyFrameCount = 8;
        public static int ReadyFrameWidth = 720;
        public static int ReadyFrameHeight = 350;
        /// <summary>
        /// Ready, WaitAvatar and SleepyLoop are the only groups with IsLoop set to true; every
        /// other group is false.
        /// </summary>
        public static bool ReadyIsLoop = true;


        #endregion

        #region 拼成符文

        public static string CombinationImagePath = "/SimsTalkResource/SimsTalk_cbn/dsct.bshn";
        public static int CombinationInterval = 150;
        public static int CombinationFrameCount = 5;
        public static int CombinationFrameWidth = 720;
        public static int CombinationFrameHeight = 350;
        public static bool CombinationIsLoop = false;

        #endregion

        #region 发送


        public static string SendImagePath = "/SimsTalkResource/SimsTalk_s/fsts.bshn";
        public static int SendInterval = 200;
        public static int SendFrameCount = 3;
        public static int SendFrameWidth = 720;
        public static int SendFrameHeight = 350;
        public static bool SendIsLoop = false;


        #endregion

        #region 等待回复头像


        public static string WaitAvatarImagePath = "/SimsTalkResource/SimsTalk_s/ddtx.bshn";
        public static int WaitAvatarInterval = 100;
        public static int WaitAvatarFrameCount = 24;
        public static int WaitAvatarFrameWidth = 720;
        public static int WaitAvatarFrameHeight = 350;
        public static bool WaitAvatarIsLoop = true;

        #endregion

        #region 回复时头像说话


        public static string SpeakImagePath = "/SimsTalkResource/SimsTalk_s/xrsh.bshn";
        public static int SpeakInterval = 120;
        public static int SpeakFrameCount = 5;
        public static int SpeakFrameWidth = 720;
        public static int SpeakFrameHeight = 350;
        public static bool SpeakIsLoop = false;


        #endregion

        /// <summary>
        /// Unlike its neighbours, this path is built from SystemAttribute.imageFolder. As a static
        /// initializer it is evaluated once, when the type is initialized, so later changes to
        /// imageFolder do not update it.
        /// </summary>
        public static string StaticImagePath_kuang = "/" + SystemAttribute.imageFolder + "/SimsTalk_s/jz_k.bshn";
        public static string StaticImagePath_wu = "/SimsTalkResource/SimsTalk_s/jz_w.bshn";
        public static string StaticImagePath_imgKuang = "/SimsTalkResource/SimsTalk_s/jz_i.bshn";

        /// <summary>
        /// Like the three static paths just above, these two paths have no interval, frame or loop
        /// fields of their own.
        /// </summary>
        public static string ClickImagePath_kuang = "/SimsTalkResource/SimsTalk_s/hzdj_k.bshn";
        public static string ClickImagePath_wu = "/SimsTalkResource/SimsTalk_s/hzdj_w.bshn";

        #region 缩小符文

        public static string SmallImagePath = "/SimsTalkResource/SimsTalk_s/zxh.bshn";
        public static int SmallInterval = 80;
        public static int SmallFrameCount = 31;
        public static int SmallFrameWidth = 720;
        public static int SmallFrameHeight = 350;
        public static bool SmallIsLoop = false;


        #endregion

        #region 退出动画

        public static string ExitImagePath = "/SimsTalkResource/SimsTalk_s/xs.bshn";
        public static int ExitInterval = 80;
        public static int ExitFrameCount = 9;
        public static int ExitFrameWidth = 720;
        public static int ExitFrameHeight = 350;
        public static bool ExitIsLoop = false;


        #endregion



        #region 准备睡眠状态


        /// <summary>
        /// Sleepy is non-looping with 4 frames, while SleepyLoop below loops with 7 frames at
        /// interval 160.
        /// </summary>
        public static string SleepyImagePath = "/SimsTalkResource/SimsTalk_s/ksh.bshn";
        public static int SleepyInterval = 80;
        public static int SleepyFrameCount = 4;
        public static int SleepyFrameWidth = 720;
        public static int SleepyFrameHeight = 350;
        public static bool SleepyIsLoop = false;

        #endregion

        #region 睡眠状态

        public static string SleepyLoopImagePath = "/SimsTalkResource/SimsTalk_s/kxh.bshn";
        public static int SleepyLoopInterval = 160;
        public static int SleepyLoopFrameCount = 7;
        public static int SleepyLoopFrameWidth = 720;
        public static int SleepyLoopFrameHeight = 350;
        public static bool SleepyLoopIsLoop = true;

        #endregion





        /// <summary>
        /// This group has no region, but it follows the same six-field layout.
        /// </summary>
        public static string NewAvatarImagePath = "/SimsTalkResource/SimsTalk_cbn/dggc.bshn";
        public static int NewAvatarInterval = 160;
        public static int NewAvatarFrameCount = 2;
        public static int NewAvatarFrameWidth = 720;
        public static int NewAvatarFrameHeight = 350;
        public static bool NewAvatarIsLoop = false;

        /// <summary>
        /// A fixed path that matches the first entry of toDayPromptPath's list. No1PromptImagePath
        /// points to a separate file.
        /// </summary>
        public static string ToDayPromptImagePath = "/SimsTalkResource/SimsTalk_nd/2.bshn";
        public static string No1PromptImagePath = "/SimsTalkResource/SimsTalk_nd/1.bshn";
        /// <summary>
        /// Private; picks one of five prompt paths at random on each read.
        /// </summary>
        private static string toDayPromptPath
        {
            get
            {
                string[] paths = new string[] {
                   "/SimsTalkResource/SimsTalk_nd/2.bshn", 
                   "/SimsTalkResource/SimsTalk_nd/3.bshn", 
                   "/SimsTalkResource/SimsTalk_nd/4.bshn", 
                   "/SimsTalkResource/SimsTalk_nd/5.bshn", 
                   "/SimsTalkResource/SimsTalk_nd/6.bshn",
                };
                Random r1 = new Random();

                // The exclusive upper bound gives an index from 0 to 4, so any of the five paths
                // can be returned, including the one stored in ToDayPromptImagePath.
                int imgIndex = r1.Next(0, paths.Length);
                return paths[imgIndex];
            }

        }
        /// <summary>
        /// These frame, interval and loop values follow the same six-field layout as the other
        /// groups.
        /// </summary>
        public static int ToDayPromptInterval = 160;
        public static int ToDayPromptFrameCount = 3;
        public static int ToDayPromptFrameWidth = 720;
        public static int ToDayPromptFrameHeight = 350;
        public static bool ToDayPromptIsLoop = false;

        public static string MessImagePath = "/SimsTalkResource/SimsTalk_s/xx.bshn";
        public static int MessInterval = 160;
        public static int MessFrameCount = 3;
        public static int MessFrameWidth = 720;
        public static int MessFrameHeight = 350;
        public static bool MessIsLoop = false;


        /// <summary>
        /// Blink has two paths, BlinkImagePath and BlinkImagePath2, but only one set of interval,
        /// frame and loop values.
        /// </summary>
        public static string BlinkImagePath = "/SimsTalkResource/SimsTalk_s/zy_w.bshn";
        public static string BlinkImagePath2 = "/SimsTalkResource/SimsTalk_s/zy_k.bshn";
        public static int BlinkInterval = 200;
        public static int BlinkFrameCount = 4;
        public static int BlinkFrameWidth = 720;
        public static int BlinkFrameHeight = 350;
        public static bool BlinkIsLoop = false;

        //教程
        public static string TutorialImagePath = "/SimsTalkResource/SimsTalk_Training/jm.bshn";
        /// <summary>
        /// Tutorial breaks the shared pattern: its interval is 2000, far larger than the others,
        /// and its frame is 744 by 405 instead of 720 by 350.
        /// </summary>
        public static int TutorialInterval = 2000;
        public static int TutorialFrameCount = 18;
        public static int TutorialFrameWidth = 744;
        public static int TutorialFrameHeight = 405;
        public static bool TutorialIsLoop = false;

    }
}
