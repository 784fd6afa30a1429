/*
 * Drives a borderless layered character window: MainSetting loads the decrypted frame strip chosen
 * by imageType, timerSpeed paints one frame per tick through SetBits, and 动画帧播放完毕后 picks the next
 * state when a strip ends. Entering a sentence starts a background thread that composes a picture
 * online (a request, then path polling) or offline. That thread reports only through
 * combinationPath, combinationImage and isTimeout, which the UI reads when the waiting strip ends.
 * Satellite forms follow this form by fixed offsets in ControlFormMove. A static 3 s timer
 * refreshes Program.isNetwork, and the exit strip's first and last frames start shutdown and tear
 * the forms down.
 */
#region
using Bapall;
using Bll;
using Enitity;
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using Timer = System.Windows.Forms.Timer;

#endregion
/************************************************
类名:IndexForm

描述:首页界面类
************************************************/

namespace PCMainForms
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    public partial class IndexForm : Form
    {
        /// <summary>
        /// Steps through the tutorial sentences. It starts at 1, and ShuoClick increments it while
        /// it is not -1; once it passes SystemSetting.Sentence.Length it becomes -1 for good. While
        /// positive it is a 1-based index, so 出图动画播放完毕 and 开始动画播放完毕 read Sentence[promptCount - 1]
        /// and Suggestion[promptCount - 1]. With three sentences it goes 1, 2, 3 and turns -1 on
        /// the third send, briefly reaching 4 inside ShuoClick.
        /// </summary>
        public int promptCount = 1;
        /// <summary>
        /// Hint text for the tip layer once the tutorial sentences run out. ShuoClick fills it from
        /// Suggestion[0]; 出图动画播放完毕 falls back to a fixed phrase when it is empty and clears it
        /// after drawing.
        /// </summary>
        private string tishi = "";
        /// <summary>
        /// Prompt window shown after the two copy-and-jump share buttons. Those handlers dispose it
        /// and build a new one when it is null or disposed.
        /// </summary>
        public SysPrompt sp = new SysPrompt();
        /// <summary>
        /// Static; CheckNetwork creates it on its first run on a thread-pool thread and calls
        /// SetTxtList once.
        /// </summary>
        public static NewDetailManager newDetail = null;//文字显示程序
        /// <summary>
        /// Slot in networkCheckResults that the next check writes. Starting at -1 makes the first
        /// check write slot 0; after that it cycles 0, 1, 2.
        /// </summary>
        private static int networkCheckIndex = -1;//网络检测轮次
        /// <summary>
        /// All three start true, so Program.isNetwork stays true from the first check until three
        /// failures in a row.
        /// </summary>
        private static bool[] networkCheckResults = new bool[] { true, true, true };//最近三次网络检测结果
        /// <summary>
        /// Created on first use by MessManager, 出图动画播放完毕 or 开始动画播放完毕, and reused for every DrawWord
        /// call.
        /// </summary>
        private NewDetailManager newDetailManager;//文字显示程序,不知道为什么，如果静态，刚开始会比较清晰，过一段时间会变模糊
        /// <summary>
        /// Created on the first MessManager call and reused after that.
        /// </summary>
        private MessageInfoWebService messageInfoWebService;//系统消息对象
        /// <summary>
        /// Tip layer beside the picture, placed at (380, 250) from this form. SetControls gives it
        /// the 提示2 image, and 出图动画播放完毕 redraws it with the current suggestion.
        /// </summary>
        private TransKuangForm messForm;//提示信息层
        /// <summary>
        /// Created lazily by MessManager. sysMessForm_Click, StopAndStart and SettingForm hide it
        /// again.
        /// </summary>
        private TransKuangForm sysMessForm;//系统消息层
        private MessageBll messbll;//信息逻辑类
        /// <summary>
        /// Tip shown after a result until its close button stores IsCopyImgMessForm = "false"; it
        /// is positioned from picForm, not from this form.
        /// </summary>
        private TransKuangForm copyImgMessForm;//复制图片提示层
        /// <summary>
        /// Tip shown after the copy tip is closed until its own close button stores
        /// IsAvaterMessForm = "false"; it also follows picForm.
        /// </summary>
        private TransKuangForm avaterMessForm;//形象提示层
        #region
        /// <summary>
        /// Runs CombinationUpload; tempTimer_Tick waits for it to finish before sharing.
        /// </summary>
        private Thread uploadWatermark_thread;//最终合成图生成水印的线程
        /// <summary>
        /// Runs CombinationThreadStart. 出图动画播放完毕 aborts it once a result is present, and TimerStop
        /// aborts it on exit.
        /// </summary>
        private Thread combination_thread;
        /// <summary>
        /// TempCombition thread started by SettingForm case 6.
        /// </summary>
        private Thread tempCombination_thread;//临时合成
        private OffLinePhoto offLinePhoto;//离线合成
        /// <summary>
        /// Reused for AddResult and for every GetResultPathByID poll, so GetCombinationPath relies
        /// on CombinationThreadStart having created it.
        /// </summary>
        private ResultManagerWebService resultManagerWebService;//合成请求对象
        /// <summary>
        /// Start of polling; GetCombinationPath gives up 40 s after this time.
        /// </summary>
        private DateTime getCombinationPathTimer;//请求合成路径开始计时时间
        private AvatarForm avatarForm;//形象窗体
        /// <summary>
        /// Result state shared between the worker threads and the UI. Empty means no server result
        /// yet, and "2000" and "4000" are failure markers written together with isTimeout. Any
        /// other value is the picture path. Offline results leave it empty and fill
        /// combinationImage instead. 等待出图动画播放完毕 treats any non-empty value as finished.
        /// </summary>
        private string combinationPath = "";//最终合成图路径
        /// <summary>
        /// Watermarked address that GetWatermarkPath derives from combinationPath. Sharing, copying
        /// and sending prefer it over combinationPath.
        /// </summary>
        private string combPathWatermark = "";//带水印的图
        /// <summary>
        /// Picture drawn offline. When present it becomes picBox.Image, and GetWatermarkPath
        /// uploads it before sharing.
        /// </summary>
        private Image combinationImage = null;//合成图image
        /// <summary>
        /// Downloaded copy of combPathWatermark. CopyImage fetches it at most once per picture,
        /// until StopAndStart clears it.
        /// </summary>
        private Image combImageWatermark = null;//带有水印的图片image
        /// <summary>
        /// Worker threads set this on failure. timerSpeed_Tick reads it only while imageType is 2
        /// and then returns the form to idle with an error.
        /// </summary>
        private bool isTimeout = false;//超时
        /// <summary>
        /// Id returned by AddResult; it becomes Program.CurrentResultID when the picture is shown.
        /// </summary>
        private string sentenceId = ""; //合成请求单号
        #endregion
        /// <summary>
        /// Press-then-move logic shared by picSearch, picShuo and picXiaoRenTou. button1_MouseDown
        /// records the cursor, and button1_MouseMove turns the press into a drag once the cursor
        /// strays maxPixel. The MouseUp handlers treat the release as a click only when no drag
        /// started.
        /// </summary>
        private bool isMouseLeftPressingOnBtn = false;//鼠标左键是否按下按钮
        private int cursorXMouseDown;//鼠标左键按下时 光标在屏幕上的X坐标
        private int cursorYMouseDown;//鼠标左键按下时 光标在屏幕上的Y坐标
        /// <summary>
        /// True until the cursor moves maxPixel from the press point on either axis. Once false,
        /// the press drags the form and the release is not a click.
        /// </summary>
        private bool btnXiangYing = true;//响应事件
        /// <summary>
        /// Example: a press at (100, 100) followed by a move to (110, 120) gives a Y distance of
        /// 20, which reaches the threshold and starts a drag. A move to (110, 119) still counts as
        /// a click.
        /// </summary>
        private int maxPixel = 20; //耐抖像素
        /// <summary>
        /// Created by the first ShuoClick with a one-hour interval. SynchronizingObject makes
        /// Elapsed run on the UI thread.
        /// </summary>
        private System.Timers.Timer messageTimer;//查询系统信息Timer
        /// <summary>
        /// WinForms timer started by LoadFunction at 30000 ms. timerManager_Elapsed sets it to
        /// 30000 when the character falls asleep, and waking sets it to 60000, both there and in
        /// IndexForm_MouseMove.
        /// </summary>
        private Timer timerManager; //系统后台管理线程
        /// <summary>
        /// Created on the first frame of the exit strip; its ticks run timer_Tick.
        /// </summary>
        private Timer timerExit;//退出计时器
        /// <summary>
        /// Created by MainLoad. It calls CheckNetwork immediately and every 3000 ms after that, and
        /// is disposed when the exit strip ends.
        /// </summary>
        private System.Threading.Timer checkNetworkTimer;//检测网络计时器
        /// <summary>
        /// Statistics thread started together with timerExit when online; timer_Tick waits for it
        /// to end.
        /// </summary>
        private Thread addlogThread;//退出时日志线程
        private Form wordForm;//文字窗体
        private TextBox txtWord;//文字窗体的文本输入框
        /// <summary>
        /// Time of the last user activity; most mouse, key and menu handlers refresh it.
        /// timerManager_Elapsed starts the sleep strip when it is more than 30 s old while
        /// imageType is 4.
        /// </summary>
        public System.DateTime lastManagerTime;//鼠标上次移动时间
        /// <summary>
        /// State code read throughout the class. MainSetting maps it to a strip from SystemSetting,
        /// 动画帧播放完毕后 maps it to what follows that strip, and input handlers check it to ignore
        /// clicks in some states. Codes 4 and 5 are still images with frameCount 0; the other codes
        /// with a case play a strip.
        /// </summary>
        private int imageType = 0; //图片类型
        /// <summary>
        /// Ticks of timerManager spent in state 15; the fifth one wakes the character.
        /// </summary>
        private int loopNum = 0;//计数休眠喊话
        private PictureBox picSearch;//文字窗体发送按钮
        private Form picForm;//图片窗体
        private PicMenuForm picMenuForm;//图片右键菜单窗口
        private SysMenuForm sysMenuForm;//系统右键菜单窗口
        private AbnormityPictureBox picBox;//图片容器
        private Label lblLoading;//发送loding
        private WebBrowser wbSend;//Web容器
        private Rectangle ScreenArea;
        private UserInfoManager userInfoManager;//用户
        /// <summary>
        /// Created on first use by the copy-and-jump share handlers.
        /// </summary>
        private 推送功能 tuisong;
        /// <summary>
        /// Makes the offline warning in 出图动画播放完毕 appear only once for this form.
        /// </summary>
        private bool isNetworkMess = true;//是否需要提示 “您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.”
        private ManShowWebService manShowWebService;
        public bool isOpenTutorial = false;
        public System.Windows.Forms.Timer uploadWatermarkTimer;//上传水印图片Timer
        /// <summary>
        /// tempTimer_Tick resets it to -1 after a send. For value 4, SendGuanWang is reached
        /// through GetWatermarkPath or CombinationUpload, and tempTimer_Tick skips Send.
        /// </summary>
        public int sendType;//0、腾讯  1、新浪 2、人人 3、搜狐 4、官网
        private string name;
        private string nickName;
        /// <summary>
        /// Address that SendGuanWang posts, taken from combPathWatermark or else from
        /// combinationPath.
        /// </summary>
        private string PicWebUrl;
        /// <summary>
        /// Cursor position minus form position at press time. GetNewLocation subtracts these from
        /// the current cursor so the grab point stays under the cursor. Example: a form at (500,
        /// 300) pressed at (620, 410) gives offsets (120, 110), and a cursor at (700, 450) then
        /// moves the form to (580, 340).
        /// </summary>
        private int leftOffset;
        private int topOffset;
        /// <summary>
        /// Cleared around programmatic txtWord.Text changes so that txtWord_TextChanged does not
        /// start the talking strip.
        /// </summary>
        private bool isTxtChange = true;//主窗体文字改变事件是否触发
        /// <summary>
        /// Read when the exit strip ends: true shows the login form instead of ending the
        /// application. The exit menu item sets it false.
        /// </summary>
        public bool isZhuXiao = false;
        /// <summary>
        /// Share buttons. The first two handlers copy the picture and jump to a window; the other
        /// three upload and then send through the share page.
        /// </summary>
        private PictureBox picQQ;
        private PictureBox picSina;
        private PictureBox pic腾讯;
        private PictureBox picMsn;
        private PictureBox picRenRen;
        /// <summary>
        /// Set by 退出动画播放完毕 on a real exit; timer_Tick closes the application only after this is
        /// set.
        /// </summary>
        private bool isExit = false;
        /// <summary>
        /// Strip most recently decoded by GetImageDecryptPath. FullImage usually points at the same
        /// object, so disposing either one releases it, and each new load disposes it first.
        /// </summary>
        private Image img = null;
        /// <summary>
        /// Whether the cursor is within 10 px of the system menu, refreshed by IndexForm_MouseMove.
        /// Form1_MouseLeave keeps the menu open while this is true.
        /// </summary>
        private bool MouseIsInMenu = false;
        /// <summary>
        /// Same test for the picture menu, used by Form1_MouseLeave and menuForm_Deactivate.
        /// </summary>
        private bool MouseIsInPICMenu = false;
        /// <summary>
        /// SetBits does nothing while this is false; OnHandleCreated and MainSetting set it.
        /// </summary>
        private bool haveHandle = false;
        private PictureBox picShuo;
        private PictureBox picXiaoRenTou;
        private PictureBox picClose;
        /// <summary>
        /// Margins for GetNewLocation: how far the form may slide past the left, top and right
        /// screen edges. The box* values below replace them while imageType is 10.
        /// </summary>
        private int textBoxToFormLeft = 385;
        private int xiaoRenTouToFormTop = 215;
        private int openBoxToFormRight = 100;
        private int boxToFormLeft = 555;
        private int boxToFormTop = 250;
        private int boxToFormRight = 110;
        /// <summary>
        /// Frame-strip playback. frame counts up from 0 while it is below frameCount, and many
        /// handlers treat that as a strip still playing. A frameCount of 0 means a still image.
        /// </summary>
        private int frameCount = 0; //总帧数
        public int frame = 0; //正在播放第几帧动画
        private int frameWidth = 0; //动画图片宽度
        private int frameHeight = 0; //动画图片高度
        /// <summary>
        /// True for strips that restart at frame 0. The others stop timerSpeed and free the strip
        /// after their last frame.
        /// </summary>
        private bool isLoop = false; //区分图片是否循环播放
        private Point oldPoint = new Point(0, 0);
        private bool mouseDown = false;
        /// <summary>
        /// Frame timer. MainSetting sets its Interval for each strip, and each Tick runs
        /// timerSpeed_Tick.
        /// </summary>
        private Timer timerSpeed;
        private ToolStripMenuItem 帮助ToolStripMenuItem;
        private ToolStripMenuItem 反馈建议ToolStripMenuItem;
        private ToolStripMenuItem 官方网站ToolStripMenuItem;
        private ToolStripMenuItem 最小化ToolStripMenuItem;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        public NotifyIcon notifyIcon1;
        /// <summary>
        /// Makes the first-run setup in 开始动画播放完毕 happen only once.
        /// </summary>
        public bool isOpen = false;//是否是第二次及以上打开主窗口
        #region: Designer generated code
        private System.ComponentModel.IContainer components = null;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 退出ToolStripMenuItem1;
        /// <summary>
        /// Only the designer controls are built here. Timers, satellite forms and events are set up
        /// in Load through MainLoad.
        /// </summary>
        public IndexForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Code
        private void IndexForm_Load(object sender, EventArgs e)
        {
            MainLoad();
        }
        /// <summary>
        /// 定时查询系统消息
        /// </summary>
        private void messageTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips while a strip is playing or imageType is 5, so the message layer does not open
            // over an animation.
            if (imageType == 5 || frame < frameCount)
                return;//空闲，说话 ..空闲表示不在播放动画
            if (Program.isNetwork)
                MessManager();//查询系统消息
        }
        /// <summary>
        /// 查询系统消息
        /// </summary>
        public void MessManager()
        {
            // Takes only the newest row and shows it in sysMessForm when
            // MessageBll.HaveReadMessageAdd returns true for its content. MainLoad feeds
            // Register.LastMessage into that list, and FormClosing saves the list's last entry
            // back. Any exception, including a network failure, is logged and ends the method.
            MessageInfo messInfo=null;
            try
            {
                messageInfoWebService = messageInfoWebService == null ? new MessageInfoWebService() : messageInfoWebService;
                // The condition is passed as raw text: newest row by insertTime, one row.
                XmlDocument messsageInfoReturn = messageInfoWebService.GetMessageInfoByXmlCondition(" ORDER BY insertTime DESC LIMIT 0,1;");//从系统消息表查询系统消息
                if (messsageInfoReturn != null && messsageInfoReturn.SelectSingleNode("response") != null && messsageInfoReturn.SelectSingleNode("response").SelectNodes("MessageInfo") != null)
                {
                    XmlNodeList xnl = messsageInfoReturn.SelectSingleNode("response").SelectNodes("MessageInfo");
                    // Only the first MessageInfo node counts; a missing Mess_Content becomes an
                    // empty string.
                    if (xnl.Count > 0)
                    {
                        messInfo = new MessageInfo
                        {
                            Mess_Content = xnl[0].SelectSingleNode("Mess_Content") == null ? "" : xnl[0].SelectSingleNode("Mess_Content").InnerText
                        };
                    }
                }
            }
            catch (Exception ex)
            {//无网络
                StatisticsData.CrashData("查询系统消息[函数:MessManager_IndexForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                return;
            }
            if (messInfo != null)
            {
                messbll = messbll == null ? new MessageBll() : messbll;
                bool isok = messbll.HaveReadMessageAdd(messInfo.Mess_Content);
                if (isok)
                {
                    // Built once and rebuilt only after disposal. The mouse handler is attached at
                    // creation, so it is not added twice.
                    if (sysMessForm == null || sysMessForm.IsDisposed)
                    {
                        sysMessForm = new TransKuangForm();
                        sysMessForm.backImage = Properties.Resources.系统消息提示层;
                        sysMessForm.StartPosition = FormStartPosition.Manual;
                        sysMessForm.ShowIcon = false;
                        sysMessForm.ShowInTaskbar = false;
                        sysMessForm.FormBorderStyle = FormBorderStyle.None;
                        // The message form is shown owned by this form once, so that it has a
                        // handle for SetBits. It then stays hidden until its bitmap is set.
                        if (!sysMessForm.Visible)//如果第二次启动
                            sysMessForm.Show(this);
                        sysMessForm.Visible = false;
                        sysMessForm.MouseMove += new MouseEventHandler(sysMessMove);
                    }
                    // The offset (273, 52) matches ControlFormMove, so the layer keeps its place
                    // when the form is dragged later.
                    sysMessForm.Location = new Point(Location.X + 273, Location.Y + 52);
                    sysMessForm.TopMost = true;
                    // The text is drawn in white at (133, 130) on the message background image.
                    DrawWordEntity drawWordEntity = new DrawWordEntity()
                    {
                        b = new SolidBrush(Color.White),
                        backImage = Properties.Resources.系统消息提示层,
                        f = new Font("黑体", 11f),
                        txtX = 133,
                        txtY = 130,
                        word = messInfo.Mess_Content
                    };
                    newDetailManager = newDetailManager == null ? new NewDetailManager() : newDetailManager;
                    Image img = newDetailManager.DrawWord(drawWordEntity);
                    drawWordEntity = null;
                    // If no image is drawn, the layer stays hidden.
                    if (img == null)
                        return;
                    // SetBits receives its own Bitmap copy of the drawn image, because it disposes
                    // what it is given.
                    sysMessForm.SetBits(new Bitmap(img));
                    sysMessForm.Visible = true;
                }
            }
        }
        /// <summary>
        /// 系统消息窗体的鼠标移动事件
        /// </summary>
        private void sysMessMove(object s, MouseEventArgs e)
        {
            // The 258..299 by 177..187 band is the close area, in the layer's own coordinates. The
            // click handler exists only while the cursor is inside it, so a click elsewhere on the
            // layer does nothing.
            if (e.X > 258 && e.X < 299 && e.Y > 177 && e.Y < 187)    //当光标到达关闭区域式
            {
                sysMessForm.Cursor = Cursors.Hand;   //使画笔变为小手的形状
                sysMessForm.Click -= new EventHandler(sysMessForm_Click);//only one handler however often the mouse moves here
                sysMessForm.Click += new EventHandler(sysMessForm_Click);//添加鼠标事件
            }
            else
            {
                sysMessForm.Cursor = Cursors.Default;//设置鼠标指针图像，恢复默认值
                sysMessForm.Click -= new EventHandler(sysMessForm_Click);//移除鼠标事件
            }
        }
        /// <summary>
        /// 隐藏系统消息窗口
        /// </summary>
        private void sysMessForm_Click(object sender, EventArgs e)
        {
            if (sysMessForm != null && !sysMessForm.IsDisposed)
                sysMessForm.Visible = false;//隐藏消息窗口
        }
        /// <summary>
        /// 动作选项
        /// </summary>
        private void picShuoClick(MouseEventArgs mea)
        {
            // The right button opens the system menu from any state.
            if (mea.Button == MouseButtons.Right)
            {
                SysMenu();
            }
            else
            {
                // Left clicks wait for the current strip to end, except during sleep strips 14 and
                // 15, which a click may interrupt.
                if (frame < frameCount && imageType != 15 && imageType != 14)
                    return;//动画正在播放或配置中有会跳转的图片，返回
                // In the box states, a click replays start strip 1. Otherwise the tips are hidden
                // and SettingForm(5, true) hides every satellite form and plays strip 10.
                if (imageType == 10 || imageType == 12 || imageType == 13 || imageType == 18)//框弹出 =10 框弹入 = 13 框停留 =12 消息=18
                {
                    imageType = 1;//回到开始界面
                    MainSetting();
                }
                else
                {
                    if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                        copyImgMessForm.Visible = false;
                    if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                        avaterMessForm.Visible = false;
                    SettingForm(5, true);
                }
            }
        }
        private void IndexForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the form sends. ShuoClick receives KeyEventArgs here, so its keyboard guard
            // against playing strips applies.
            if (e.KeyCode == Keys.Return)
                ShuoClick(e);
        }
        /// <summary>
        /// 临时合成(没有网络时)
        /// </summary>
        private void TempCombition()
        {
            // Runs on tempCombination_thread, started by SettingForm case 6 with an empty
            // sentence. A picture in combinationImage with an empty combinationPath is what
            // 等待出图动画播放完毕 waits for. An error leaves both empty, so no result is reported.
            try
            {
                if (combinationImage != null)
                    combinationImage.Dispose();
                offLinePhoto = offLinePhoto == null ? new OffLinePhoto(Application.StartupPath) : offLinePhoto;//离线合成
                combinationImage = offLinePhoto.SearchAndDraw(CombinationParameter.Gender, CombinationParameter.Head, CombinationParameter.Sentence, Application.StartupPath, Program.isNetwork);//离线合成
                if (combinationImage != null)     //合成成功
                    combinationPath = string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion
        //开怀喊话 合成    传Enitity     返回合成图片
        private void ShuoClick(EventArgs e)
        {
            // The hourly message timer starts with the first send, not at load.
            if (messageTimer == null)
            {  //系统消息
                messageTimer = new System.Timers.Timer(3600000);
                messageTimer.SynchronizingObject = this;
                messageTimer.Elapsed += new System.Timers.ElapsedEventHandler(messageTimer_Elapsed);
                messageTimer.Start();
            }
            // Mouse sends from picSearch are refused only for the right button. Keyboard sends are
            // also refused while a strip plays or in states 2, 3, 5, 6, 19 and 20.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea != null)
            {

                if (mea.Button == MouseButtons.Right)
                    return;
            }
            else if (frame < frameCount || imageType == 2 || imageType == 3 || imageType == 5 || imageType == 19 || imageType == 20 || imageType == 6)
                return;//动画正在播放,不响应，返回
            // The text box is looked up by name in wordForm on each send; without wordForm or that
            // control nothing is sent.
            if (wordForm == null || !wordForm.Controls.ContainsKey("txtWord"))
                return;
            txtWord = wordForm.Controls["txtWord"] as TextBox;//文字窗体的文本输入框
            // The text is trimmed and passed through Common.TextFilter before it becomes the
            // request sentence.
            string word = txtWord == null ? "" : txtWord.Text.Trim();
            word = Common.TextFilter(word);//文本过滤
            #region 合成请求
            CombinationParameter.Sentence = word;
            //当用户有一次输入自己设置的文本时，则不再提示
            if (promptCount != -1 && promptCount < SystemSetting.Sentence.Length + 1)
            {
                // While tutorial sentences remain, each send clears the box with isTxtChange off
                // so the talking strip does not start. After the last one, tishi takes
                // Suggestion[0] and promptCount is fixed at -1.
                promptCount++;
                isTxtChange = false;
                txtWord.Text = ""; //清空文本框，为开怀喊话做准备
                if (promptCount > SystemSetting.Sentence.Length)
                {
                    tishi = SystemSetting.Suggestion[0];
                    promptCount = -1;
                }
                isTxtChange = true;
            }
            // StopAndStart(true) clears the previous result fields and starts waiting strip 2
            // before the thread starts, so this reset cannot erase the new thread's result.
            StopAndStart(true);
            try
            {
                // A background thread, so it does not keep the process alive. Only the shared
                // result fields connect it to the UI.
                combination_thread = new Thread(new ThreadStart(CombinationThreadStart));
                combination_thread.Name = "combination_thread";
                combination_thread.IsBackground = true;
                combination_thread.Start();
            }
            catch (Exception ex)
            {
                StatisticsData.CrashData("合成图片[函数:ShuoClick_IndexForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                return;
            }
            #endregion
            lastManagerTime = DateTime.Now;
        }
        // 合成线程
        private void CombinationThreadStart()
        {
            // Resets the shared fields this thread reports through.
            combinationImage = null;
            isTimeout = false;
            combinationPath = string.Empty;
            try
            {
                //  离线合成
                if (!Program.isNetwork || string.IsNullOrEmpty(CombinationParameter.Sentence))
                {
                    // Offline drawing is used when there is no network or no sentence. Without
                    // network, the head choice is blanked before drawing.
                    string head = CombinationParameter.Head;
                    if (!Program.isNetwork)
                        head = "";
                    if (combinationImage != null)
                        combinationImage.Dispose();
                    offLinePhoto = offLinePhoto == null ? new OffLinePhoto(Application.StartupPath) : offLinePhoto;//离线合成
                    combinationImage = offLinePhoto.SearchAndDraw(CombinationParameter.Gender, head, CombinationParameter.Sentence, Application.StartupPath, Program.isNetwork);//离线合成
                    if (combinationImage != null)
                        combinationPath = string.Empty;
                }
                else
                {// 在线合成
                    // Online path: AddResult registers the request built by CombinationBll. Code
                    // "1000" with a sentenceId means the request was accepted, and
                    // GetCombinationPath then polls for the picture.
                    string start = CombinationBll.GetCombinationRequestXML(); //第一步：添加任务
                    XmlDocument xmlReturn = null;
                    try
                    {
                        resultManagerWebService = resultManagerWebService == null ? new ResultManagerWebService() : resultManagerWebService;
                        xmlReturn = resultManagerWebService.AddResult(start);
                        start = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        // Reported as a timeout, so the waiting clip ends.
                        isTimeout = true;
                        combinationPath = "2000";
                        StatisticsData.CrashData("添加任务[函数:CombinationThreadStart_IndexForm]:", ex.Message);
                        Console.WriteLine(ex.Message);
                        return;
                    }
                    if (xmlReturn != null && xmlReturn.SelectSingleNode("response") != null && xmlReturn.SelectSingleNode("response").SelectSingleNode("code") != null && xmlReturn.SelectSingleNode("response").SelectSingleNode("code").InnerText == "1000")
                    {
                        sentenceId = xmlReturn.SelectSingleNode("response").SelectSingleNode("sentenceId") == null ? "" : xmlReturn.SelectSingleNode("response").SelectSingleNode("sentenceId").InnerText;
                        // An accepted reply without an id throws here; the catch below turns that
                        // into failure marker "2000".
                        if (string.IsNullOrEmpty(sentenceId.Trim()))
                            throw new Exception("没有获取到新添加的合成请求id");
                        GC.Collect();
                        GetCombinationPath(sentenceId);
                    }
                    else//该顺序用于出现比较大的故障时才会执行离线合成
                    {
                        // A rejected reply is rethrown with the server message in parentheses, and
                        // the catch below matches on that text.
                        string message = xmlReturn == null || xmlReturn.SelectSingleNode("response/message") == null ? "" : xmlReturn.SelectSingleNode("response/message").InnerText;
                        throw new Exception("发送合成请求失败(" + message + ")");
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a rejection with an empty or missing message falls back to offline drawing,
                // because that gives exactly "发送合成请求失败()". Any other failure becomes "2000". The
                // empty-path check keeps a result already written, as when 出图动画播放完毕 aborts this
                // thread after the path has arrived.
                if (ex.Message == "发送合成请求失败()")
                {
                    string head = CombinationParameter.Head;
                    if (!Program.isNetwork)
                        head = "";
                    if (combinationImage != null)
                        combinationImage.Dispose();
                    offLinePhoto = offLinePhoto == null ? new OffLinePhoto(Application.StartupPath) : offLinePhoto;//离线合成
                    combinationImage = offLinePhoto.SearchAndDraw(CombinationParameter.Gender, head, CombinationParameter.Sentence, Application.StartupPath, Program.isNetwork);//离线合成
                    if (combinationImage != null)
                        combinationPath = string.Empty;
                }
                else if (string.IsNullOrEmpty(combinationPath))
                {
                    isTimeout = true;
                    combinationPath = "2000";
                    StatisticsData.CrashData("合成图片[函数:ShuoClick_IndexForm]:", ex.Message);
                    Console.WriteLine(ex.Message);
                }
            }
        }
        /// <summary>
        /// 请求合成路径
        /// </summary>
        /// <param name="sentenceId">请求Id</param>
        private void GetCombinationPath(string sentenceId)
        {
            try
            {
                // Polls the same service until a path arrives, 40 s pass, or an unexpected code
                // comes back. Both failure cases write "4000" and set isTimeout.
                getCombinationPathTimer = DateTime.Now;
                while (string.IsNullOrEmpty(combinationPath))
                {
                    #region 如果请求时间大于40秒
                    // The limit is measured from entry, not from the last reply: at 41 s elapsed
                    // the next pass stops with "4000".
                    if ((DateTime.Now - getCombinationPathTimer).TotalSeconds > 40)
                    {
                        isTimeout = true;
                        combinationPath = "4000";//超时
                        break;//超时
                    }
                    #endregion
                    XmlDocument xmlReturn = resultManagerWebService.GetResultPathByID("<request><sentenceId>" + sentenceId + "</sentenceId></request>");//所以这里有点耗时，所以web放在服务端为合适方式
                    if (xmlReturn != null && xmlReturn.SelectSingleNode("response") != null && xmlReturn.SelectSingleNode("response").SelectSingleNode("code") != null)
                    {
                        string Str_Code = xmlReturn.SelectSingleNode("response").SelectSingleNode("code").InnerText;
                        // Code "1000" fills combinationPath from imagePath, which ends the loop
                        // unless that text is empty.
                        if (Str_Code == "1000")//成功
                        {
                            if (!string.IsNullOrEmpty(combinationPath))
                                combinationPath = string.Empty;
                            combinationPath = xmlReturn.SelectSingleNode("response").SelectSingleNode("imagePath").InnerText;
                        }
                        else if (Str_Code == "2000")//请求任务尚未完成
                        {
                            Thread.Sleep(100);//100毫秒
                        }
                        else
                        {
                            throw new Exception("请求超时(" + xmlReturn.SelectSingleNode("response").SelectSingleNode("message").InnerText + ")");//不知道出了什么问题
                        }
                        GC.Collect();//强制垃圾回收
                    }
                }
            }
            catch (Exception ex)
            {
                isTimeout = true;
                combinationPath = "4000";
                StatisticsData.CrashData("查询合成图片路径[函数:GetCombinationPath_IndexForm]:", ex.Message);
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 开始或停止 隐藏或显示 鼠标事件
        /// </summary>
        /// <param name="isStop">开始或停止</param>
        private void StopAndStart(bool isStop)
        {
            // isStop true prepares a new send: it disables input, hides every layer, drops the
            // previous result images and paths, and plays waiting strip 2 while the worker runs.
            if (isStop)
            {//停止中，开始合成
                txtWord.ForeColor = Color.FromArgb(186, 186, 186);
                txtWord.BackColor = Color.White;
                txtWord.Enabled = false;
                picShuo.Enabled = false;
                picSearch.Enabled = false;
                picXiaoRenTou.Enabled = false;
                if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                    avaterMessForm.Visible = false;
                if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                    copyImgMessForm.Visible = false;
                if (messForm != null && !messForm.IsDisposed)
                    messForm.Visible = false;
                if (sysMessForm != null && !sysMessForm.IsDisposed)
                    sysMessForm.Visible = false;
                // Previous images are disposed before they are replaced.
                if (picSearch.Image != null)
                    picSearch.Image.Dispose();
                picSearch.Image = Properties.Resources.圈圈;
                if (picBox.Image != null)
                    picBox.Image.Dispose();
                picBox.Image = Properties.Resources.loading;
                picForm.Hide();
                if (avatarForm != null)
                {
                    avatarForm.Hide();
                    if (avatarForm.controlForm != null)
                        avatarForm.controlForm.Hide();
                }
                // These fields must be cleared before a worker thread starts, because the worker
                // reports by writing them.
                combinationPath = "";
                combPathWatermark = "";
                if (combImageWatermark != null)//带有水印的图片image
                {
                    combImageWatermark.Dispose();
                    combImageWatermark = null;
                }
                if (combinationImage != null)
                {
                    combinationImage.Dispose();
                    combinationImage = null;
                }
                // picBox is left empty here; 出图动画播放完毕 fills it later.
                if (picBox.Image != null)
                {
                    picBox.Image.Dispose();
                    picBox.Image = null;
                }
                imageType = 2;
                MainSetting();
            }
            else
            {//开始，合成图片
                // isStop false runs once a result exists. It hides the avatar, shows the close
                // button, resets picForm at its (394, 98) offset and plays strip 3; the end of
                // that strip calls 出图动画播放完毕 to show the picture.
                if (avatarForm.controlForm != null)
                    avatarForm.controlForm.Visible = false;
                avatarForm.Visible = false;
                picClose.Visible = true;
                picClose.Enabled = true;
                if (picForm.BackgroundImage != null)
                    picForm.BackgroundImage.Dispose();
                picForm.BackgroundImage = Properties.Resources._150圆角;
                picForm.Location = new Point(Location.X + 394, Location.Y + 98);
                imageType = 3;
                MainSetting();
            }
        }
        /// <summary>
        /// 把用户图片转为Web路径
        /// </summary>
        public void GetWatermarkPath()//上传用户图片，并带有水印
        {
            // Prepares a shareable address for the current picture in one of three ways. An
            // offline picture with network available is uploaded on a background thread, and the
            // send controls stay disabled until tempTimer_Tick re-enables them.
            if (combinationImage != null && string.IsNullOrEmpty(combinationPath) && Program.isNetwork)//离线合成，且有网
            {
                try
                {
                    lblLoading.Visible = true;
                    picQQ.Enabled = false;
                    picRenRen.Enabled = false;
                    picSearch.Enabled = false;
                    picShuo.Enabled = false;
                    picSina.Enabled = false;
                    picClose.Enabled = false;
                    picBox.Enabled = false;
                    txtWord.Enabled = false;
                    picXiaoRenTou.Enabled = false;
                    uploadWatermark_thread = new Thread(new ThreadStart(CombinationUpload));
                    uploadWatermark_thread.Name = "uploadWatermark_thread";
                    uploadWatermark_thread.IsBackground = true;
                    uploadWatermark_thread.Start();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    combinationPath = "";
                }
            }
            else if (combinationPath.IndexOf("_Xrs_PC") < 0 && string.IsNullOrEmpty(combPathWatermark))//不带XrsPC后缀即水印文件，则带有了水印
            {
                try
                {
                    // A server path without the _Xrs_PC marker gets its watermarked sibling by
                    // name. "a\b\c.jpg" becomes "a/b/c.jpg", the file part "/c.jpg" is cut to "/c"
                    // and the folder to "a/b", giving "a/b/c_watermark.jpg". An empty path, a
                    // failure marker or a path without "/" throws in Substring and leaves
                    // combPathWatermark empty.
                    string filePath = combinationPath.Replace("\\", "/");
                    string fileName = filePath.Substring(filePath.LastIndexOf("/"));
                    fileName = fileName.Substring(0, fileName.LastIndexOf("."));
                    filePath = filePath.Substring(0, filePath.LastIndexOf("/"));
                    combPathWatermark = filePath + fileName + "_watermark.jpg";
                    if (sendType == 4)
                    {//官网
                        SendGuanWang();
                    }
                }
                catch (Exception ex)
                {
                    combPathWatermark = "";
                    Console.WriteLine(ex.Message);
                }
            }
            else
            {//发送到官网
                // Here the address is already known or unusable. Only sendType 4 needs action now;
                // the other targets act in tempTimer_Tick.
                if (sendType == 4)
                {
                    SendGuanWang();
                }
            }
        }
        /// <summary>
        /// 生成带水印的用户合成图片（自己合成产生的图片）
        /// </summary>
        private void CombinationUpload()
        {
            // Runs on uploadWatermark_thread. It saves the offline picture with the watermark
            // resource and uploads it, and the returned address replaces the empty combinationPath
            // so the share step can use it.
            combinationPath = CombinationBll.SaveImageAndUpload(combinationImage, Properties.Resources.小人儿说客户端水印150, Application.StartupPath);
            if (sendType == 4)
            {
                SendGuanWang();//发送到官网（服务端完成的图片）
            }
        }
        /// <summary>
        /// 点击形象提示事件
        /// </summary>
        private void picXiaoRenTouClick(MouseEventArgs mea)
        {
            // Opens the avatar form. It needs network; otherwise Program.ErrorCach(5) reports the
            // problem.
            if (mea.Button == MouseButtons.Right)
            {
                SysMenu();//右键菜单，返回，否则左键进入一下代码
                return;
            }
            if (!Program.isNetwork)
            {
                Program.ErrorCach(5);
                return;
            }
            // Switches to still image 5, hides the text and picture layers, and disables the
            // buttons while the avatar form is up.
            imageType = 5;
            MainSetting();
            picClose.Visible = false;
            picShuo.Enabled = false;
            picSearch.Enabled = false;
            picXiaoRenTou.Enabled = false;
            if (picForm != null && !picForm.IsDisposed)
                picForm.Visible = false;
            if (wordForm != null && !wordForm.IsDisposed)
                wordForm.Visible = false;
            if (messForm != null && !messForm.IsDisposed)
                messForm.Visible = false;
            if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                avaterMessForm.Visible = false;
            if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                copyImgMessForm.Visible = false;
            // Reuses an AvatarForm registered in Program.DicChildForm when one exists.
            if (Program.DicChildForm != null && Program.DicChildForm.ContainsKey("AvatarForm"))
                avatarForm = Program.DicChildForm["AvatarForm"] as AvatarForm;
            // A new avatar, or a missing or disposed form, gets a fresh AvatarForm. The old one is
            // closed first only in the new-avatar case.
            if (isNewAvatar || avatarForm == null || avatarForm.IsDisposed)
            {//捏脸返回后需要重新开始动画
                if (isNewAvatar && avatarForm != null)
                {
                    avatarForm.CloseForm();//关闭之前的形象
                }
                avatarForm = new AvatarForm();
                isNewAvatar = false;
            }
            // Same (230, 65) offset that ControlFormMove uses.
            avatarForm.Location = new Point(Location.X + 230, Location.Y + 65);
            if (!avatarForm.Visible)//如果第二次启动
                avatarForm.Show(this);
            else
                avatarForm.Visible = true;
            if (avatarForm.controlForm != null)
            {
                avatarForm.controlForm.Visible = true;
                avatarForm.ControlFormMove(Location.X + 230, Location.Y + 65);//重新整理控制按钮窗口的位置
            }
            lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Public flag read by the next picXiaoRenTouClick. When true, that click closes the
        /// current avatar form, builds a new one and clears the flag.
        /// </summary>
        public bool isNewAvatar
        {
            get { return newAvatarFlag; }
            set { newAvatarFlag = value; }
        }
        private bool newAvatarFlag;
        /// <summary>
        /// QQ 发送
        /// </summary>
        private void picQQ_Click(object sender, EventArgs e)
        {
            // The copy-and-jump buttons do not upload. They put the picture on the clipboard with
            // CopyImage, ask 推送功能 to switch to the window named by the key, and then show the sp
            // prompt when the matching Program flag is true.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea.Button == MouseButtons.Left)//左键点击发送
            {
                if (Program.isNetwork)
                {
                    if (sp != null)
                        sp.Dispose();
                    CopyImage();
                    tuisong = tuisong == null ? new 推送功能() : tuisong;
                    tuisong.JumpToWindow("qq");
                    if (Program.isShowQQ)
                    {
                        if (sp == null || sp.IsDisposed)
                            sp = new SysPrompt();
                        sp.IsQQ();
                        if (!sp.Visible)
                            sp.Show();
                    }
                }
                else
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
            }
        }
        /// <summary>
        /// MSN 发送
        /// </summary>
        private void picMsn_Click(object sender, EventArgs e)
        {
            // Same flow as the handler above, with the second key and its own Program flag.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea.Button == MouseButtons.Left)//左键点击发送
            {
                if (Program.isNetwork)
                {
                    if (sp != null)
                        sp.Dispose();
                    CopyImage();
                    tuisong = tuisong == null ? new 推送功能() : tuisong;
                    tuisong.JumpToWindow("msn");
                    if (Program.isShowMSN)
                    {
                        if (sp == null || sp.IsDisposed)
                            sp = new SysPrompt();
                        sp.IsMSN();
                        if (!sp.Visible)
                            sp.Show();
                    }
                }
                else
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
            }
        }
        /// <summary>
        /// 腾讯微博 发送
        /// </summary>
        private void pic腾讯_Click(object sender, EventArgs e)
        {
            // Upload-based share. The target is recorded in sendType and GetWatermarkPath prepares
            // an address, possibly uploading in the background. uploadWatermarkTimer then polls
            // every 200 ms until tempTimer_Tick can send. The timer is created once, and Stop
            // followed by Start restarts its count.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea.Button == MouseButtons.Left)//左键点击发送
            {
                if (Program.isNetwork)
                {
                    sendType = 0;
                    GetWatermarkPath();
                    if (uploadWatermarkTimer == null)
                    {
                        uploadWatermarkTimer = new System.Windows.Forms.Timer();
                        uploadWatermarkTimer.Interval = 200;
                        uploadWatermarkTimer.Tick += new EventHandler(tempTimer_Tick);
                    }
                    uploadWatermarkTimer.Stop();
                    uploadWatermarkTimer.Start();
                }
                else
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
            }
        }
        /// <summary>
        /// 人人分享 发送
        /// </summary>
        private void picRenRen_Click(object sender, EventArgs e)
        {
            // Same as the first upload-based share, with sendType 2.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea.Button == MouseButtons.Left)//左键点击发送
            {
                if (Program.isNetwork)
                {
                    sendType = 2;
                    GetWatermarkPath();
                    if (uploadWatermarkTimer == null)
                    {
                        uploadWatermarkTimer = new System.Windows.Forms.Timer();
                        uploadWatermarkTimer.Interval = 200;
                        uploadWatermarkTimer.Tick += new EventHandler(tempTimer_Tick);
                    }
                    uploadWatermarkTimer.Stop();
                    uploadWatermarkTimer.Start();
                }
                else
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
            }
        }
        /// <summary>
        /// 新浪微博 发送
        /// </summary>
        private void picSina_Click(object sender, EventArgs e)
        {
            // Same as the first upload-based share, with sendType 1.
            MouseEventArgs mea = e as MouseEventArgs;
            if (mea.Button == MouseButtons.Left)//左键点击发送
            {
                if (Program.isNetwork)
                {
                    sendType = 1;
                    GetWatermarkPath();
                    if (uploadWatermarkTimer == null)
                    {
                        uploadWatermarkTimer = new System.Windows.Forms.Timer();
                        uploadWatermarkTimer.Interval = 200;
                        uploadWatermarkTimer.Tick += new EventHandler(tempTimer_Tick);
                    }
                    uploadWatermarkTimer.Stop();
                    uploadWatermarkTimer.Start();
                }
                else
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
            }
        }
        /// <summary>
        /// 发送到官网
        /// </summary>
        private void SendGuanWang()
        {
            // Prefers the watermarked address, then a real combinationPath. Failure markers and
            // empty values stop here with a message pointing to the copy menu.
            if (!string.IsNullOrEmpty(combPathWatermark))//有网情况下
                PicWebUrl = combPathWatermark;
            else if (!string.IsNullOrEmpty(combinationPath) && combinationPath != "2000" && combinationPath != "4000")//离线情况下
                PicWebUrl = combinationPath;
            else
            {
                MessageBox.Show("非常抱歉,图片路径不存在,您可以右键复制~");
                return;
            }
            string xml = @"
                <request>
                <M_Desc>{0}</M_Desc>
                <M_FrameType>{1}</M_FrameType>
                <M_Named>{2}</M_Named>
                <M_PicID>{3}</M_PicID>
                <M_PicUrl>{4}</M_PicUrl>
                <M_Time>{5}</M_Time>
                <M_UID>{6}</M_UID>
                <from>PC</from>
                </request>";
            // The placeholders are filled in order {0}..{6}. {5} is DateTime.Now in the current
            // culture's default text form; the other values are fixed.
            xml = string.Format(xml, "欢迎使用小人儿说_PC版", "CreatePlay", "小人儿说_PC版制作", "0", PicWebUrl, DateTime.Now, 12844);
            try
            {
                manShowWebService = manShowWebService == null ? new ManShowWebService() : manShowWebService;
                XmlDocument returnXML = manShowWebService.AddManShowXml(xml);
                // Anything other than code "1000" counts as failure and is logged with the server
                // message when there is one.
                if (returnXML == null
                    || returnXML.SelectSingleNode("response") == null
                    || returnXML.SelectSingleNode("response").SelectSingleNode("code") == null
                    || returnXML.SelectSingleNode("response").SelectSingleNode("code").InnerText != "1000")
                {
                    StatisticsData.CrashData("图片发送到官网失败[函数:lblGuanWang_MouseClick_PicMenuForm]:", returnXML == null || returnXML.SelectSingleNode("response/message") == null ? "" : returnXML.SelectSingleNode("response/message").InnerText);
                    MessageBox.Show("发送失败");
                }
                else
                {
                    // On success, the send is counted for Program.CurrentResultID and the user may
                    // open the site in the default browser.
                    StatisticsData.PhotoTransmittedData("官方网站", Program.CurrentResultID);
                    if (MessageBox.Show("发送成功,一起去看一看吧? ^_^", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        System.Diagnostics.Process.Start("http://www.showtop.example/ShowTop-new.html");   //用系统默认的浏览器打开这个文件(一般为HTML文件)；
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through Program.ErrorCach(3).
                StatisticsData.CrashData("图片发送到官网[函数:lblGuanWang_MouseClick_PicMenuForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                Program.ErrorCach(3);
                return;
            }
        }
        /// <summary>
        /// 用户生成的图片保存在服务器后执行推送
        /// </summary>
        public void tempTimer_Tick(object sender, EventArgs e)
        {
            // Fires every 200 ms after an upload-based share click. It acts once the upload thread
            // is absent or finished; until then it returns and the timer keeps ticking.
            if (uploadWatermark_thread == null || (!uploadWatermark_thread.IsAlive && sendType >= 0))
            {
                uploadWatermarkTimer.Stop();
                if (uploadWatermark_thread != null)
                {
                    uploadWatermark_thread.Abort();
                    uploadWatermark_thread = null;
                }
                // name is the script function in the share page that Send invokes, and nickName is
                // the label the statistics record. sendType 4 and -1 match no case and keep the
                // previous values.
                switch (sendType)//-1初始，3搜狐，2人人，1新浪,0腾讯
                {
                    case 0:
                        name = "qq";
                        nickName = "腾讯微博";
                        break;
                    case 3:
                        name = "souhu";
                        nickName = "搜狐";
                        break;
                    case 2:
                        name = "renren";
                        nickName = "人人分享";
                        break;
                    case 1:
                        name = "sina";
                        nickName = "新浪微博";
                        break;
                }
                // sendType 4 was already sent by SendGuanWang. The other targets use the same
                // address preference as SendGuanWang.
                if (sendType != 4)
                {//分享
                    if (!string.IsNullOrEmpty(combPathWatermark))//有网情况下
                        Send(name, nickName, combPathWatermark);
                    else if (!string.IsNullOrEmpty(combinationPath) && combinationPath != "2000" && combinationPath != "4000")//离线情况下
                        Send(name, nickName, combinationPath);
                    else
                        MessageBox.Show("非常抱歉,图片路径不存在,您可以右键复制~");
                }
                // Resets sendType and re-enables everything GetWatermarkPath disabled, whether or
                // not the send happened.
                sendType = -1;
                lblLoading.Visible = false;
                picQQ.Enabled = true;
                picRenRen.Enabled = true;
                picSearch.Enabled = true;
                picShuo.Enabled = true;
                picSina.Enabled = true;
                picClose.Enabled = true;
                picBox.Enabled = true;
                txtWord.Enabled = true;
                picXiaoRenTou.Enabled = true;
            }
        }
        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="name">分享方式</param>
        /// <param name="title">分享名称</param>
        /// <param name="picWebUrl">分享图片</param>
        public void Send(string name, string title, string picWebUrl)
        {
            // Calls the script function in the page loaded in wbSend, passing the picture address
            // and the sentence. Without the share page there is no wbSend and nothing happens.
            // Failures are only logged.
            try
            {
                if (wbSend == null)
                    return;
                // 调用函数
                wbSend.Document.InvokeScript(name, new object[] { picWebUrl, CombinationParameter.Sentence });
                StatisticsData.PhotoTransmittedData(title, Program.CurrentResultID);
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("推送Send", ex.Message);
            }
        }
        /// <summary>
        /// JS调用方法
        /// </summary>
        /// <param name="url"> 网页地址</param>
        public void JSCall(string url)
        {
            // Public so the share page can call it through ObjectForScripting, which is also why
            // the class is ComVisible. Only absolute http or https addresses open in the default
            // browser; any other text is ignored.
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(uri.AbsoluteUri);   //用系统默认的浏览器打开这个文件(一般为HTML文件)；
            }
        }
        private void button1_MouseMove(object sender, MouseEventArgs e)
        {
            //当鼠标左键按住按钮移动时做响应
            if (isMouseLeftPressingOnBtn)
            {
                // While the button is pressed, a drag already under way moves the form. Otherwise
                // this checks whether the threshold has been reached and switches the cursor to
                // show a drag.
                PictureBox btn = sender as PictureBox;
                if (!btnXiangYing)
                {
                    GetNewLocation();
                }
                else
                {
                    //根据当前光标在屏幕上的位置与光标最近一次在屏幕上的位置比较判断是否达到耐抖像素，来决定是否拖动窗体
                    if (Math.Abs(Cursor.Position.X - cursorXMouseDown) >= maxPixel
                    || Math.Abs(Cursor.Position.Y - cursorYMouseDown) >= maxPixel)
                    {
                        btnXiangYing = false;
                        btn.Cursor = Cursors.SizeAll;
                    }
                }
            }
        }
        private void picShuo_MouseUp(object sender, MouseEventArgs e)
        {
            // A release without a drag is a click on the button. After a drag, the form shows
            // still image 4 unless the state is 9, 10, 11 or 13 or a strip is still playing.
            isMouseLeftPressingOnBtn = false;
            PictureBox pic = sender as PictureBox;
            if (btnXiangYing)
                picShuoClick(e);
            else
            {
                pic.Cursor = Cursors.Hand;
                if (imageType != 10 && imageType != 11 && imageType != 13 && imageType != 9 && frame == frameCount)
                {
                    imageType = 4;
                    MainSetting();
                }
            }
        }
        private void picSerach_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing picSearch sends with the mouse arguments, so ShuoClick refuses only a
            // right-button release.
            isMouseLeftPressingOnBtn = false;
            PictureBox pic = sender as PictureBox;
            if (btnXiangYing)
                ShuoClick(e);
            else
                pic.Cursor = Cursors.Hand;
        }
        private void picXiaoRenTou_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the avatar button without a drag opens the avatar form.
            isMouseLeftPressingOnBtn = false;
            PictureBox pic = sender as PictureBox;
            if (btnXiangYing)
                picXiaoRenTouClick(e);
            else
                pic.Cursor = Cursors.Hand;
        }

        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a press. The offsets let GetNewLocation drag the form
            // from this button too.
            if (e.Button == MouseButtons.Left)//左键点击发送
            {
                btnXiangYing = true;//默认响应事件
                isMouseLeftPressingOnBtn = true;
                cursorXMouseDown = Cursor.Position.X;
                cursorYMouseDown = Cursor.Position.Y;
                leftOffset = Cursor.Position.X - this.Left;
                topOffset = Cursor.Position.Y - this.Top;
            }
        }
        private void BtnClicked()
        {
            MessageBox.Show("button clicked!");
        }
        private void IndexForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The position is read from Program.indexFormInfo, the form MainLoad registered, and
            // stored before RegisterOperator.setRegister writes the settings.
            if (Program.indexFormInfo != null)
            {//这样当果在中途更换了登陆用户，之前的信息会被新的信息覆盖
                Bll.Register.Coordinate_x = Program.indexFormInfo.Location.X;
                Bll.Register.Coordinate_y = Program.indexFormInfo.Location.Y;
            }
            Bll.Register.LogoutTime = System.DateTime.Now.ToString();
            try
            {
                Bll.Common.logManager.CloseLogFile();//保存并关闭日志
                StatisticsData.LoginData(DateTime.Now, 1);//统计 用户信息  1退出
                // The newest entry of the read-message list is saved as Register.LastMessage,
                // which MainLoad feeds back into the list on the next start.
                messbll = messbll == null ? new MessageBll() : messbll;
                if (messbll.HaveReadMessage != null && messbll.HaveReadMessage.Count > 0)
                    Bll.Register.LastMessage = messbll.HaveReadMessage[messbll.HaveReadMessage.Count - 1];
                Bll.RegisterOperator.setRegister();//保存用户信息
                // Stops the exit statistics thread and the exit timer, then closes every
                // registered child form.
                if (addlogThread != null)
                {
                    addlogThread.Abort();
                    addlogThread = null;
                }
                if (timerExit != null)
                {
                    timerExit.Stop();
                    timerExit.Dispose();
                    timerExit = null;
                }
                if (Program.DicChildForm != null)
                {
                    Program.DicChildFormClear();
                    Program.DicChildForm = null;
                }
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("退出IndexForm_FormClosing",ex.Message);
                StatisticsData.CrashData("退出程序[函数:IndexForm_FormClosing]:", ex.Message);
            }
        }
        /// <summary>
        /// Fires every 1500 ms after the exit clip's first frame. It closes only once the
        /// statistics thread, if one was started, has ended and 退出动画播放完毕 has set isExit.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if ((addlogThread == null || !addlogThread.IsAlive) && isExit)
            {
                try
                {
                    // Close raises FormClosing, which saves settings and logs and clears child
                    // forms, before Application.Exit ends the message loop.
                    this.Close();
                    base.Dispose();
                    Application.Exit();
                    System.GC.Collect();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        private void 退出ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Child forms close first. Then SettingForm(7, true) hides everything and plays exit
            // strip 11; its first frame starts shutdown and its last frame tears the forms down.
            Program.DicChildFormClear();//退出发送统计时，关闭所有可能存在的窗体
            SettingForm(7, true);//退出发送统计
            Bll.Register.LogoutTime = System.DateTime.Now.ToString();//执行顺序固定，不可改
            Bll.Register.IsSendPromptMsn = Program.isShowMSN.ToString();//是否弹出MSN提示窗口
            Bll.Register.IsSendPromptQQ = Program.isShowQQ.ToString();//是否弹出QQ提示窗口
            StatisticsData.LoginData(DateTime.Now, 1);//退出
            if (sp != null && !sp.IsDisposed)
            {
                sp.Close();
                sp.Dispose();
                sp = null;
            }
            if (Program.sp != null && !Program.sp.IsDisposed)
            {
                Program.sp.Close();
                Program.sp.Dispose();
            }
            Program.sp = null;
            // The position is stored here as well, because FormClosing stores it only when
            // Program.indexFormInfo is set.
            Bll.Register.Coordinate_x = this.Location.X;
            Bll.Register.Coordinate_y = this.Location.Y;
            // TimerStop ends the background timers and worker threads, so no composition result or
            // hourly message is processed during the exit strip. isZhuXiao false makes the end of
            // the strip quit rather than log out.
            TimerStop();
            isZhuXiao = false;
            lastManagerTime = System.DateTime.Now;
        }
        /// <summary>
        /// 文本发生改变
        /// </summary>
        private void txtWord_TextChanged(object sender, EventArgs e)
        {
            // User typing plays talking strip 8. The guard skips this while a strip plays, in
            // states 3 and 9, and, when an undisposed avatar form exists, while it or picForm is
            // visible or the change is programmatic.
            if (frame < frameCount || imageType == 9 || imageType == 3 || (avatarForm != null && !avatarForm.IsDisposed && (avatarForm.Visible || picForm.Visible || !isTxtChange)))
                return;//动画正在播放、捏脸期间、开怀喊话或已合成图片时，不响应
            imageType = 8;
            MainSetting();
            lastManagerTime = DateTime.Now;
        }

        private void picShuo_MouseDown(object sender, MouseEventArgs e)
        {
            // Only states 4 and 5 have a click image (ClickImagePath_kuang or ClickImagePath_wu).
            // Right clicks and other states leave the picture alone.
            if (e.Button == MouseButtons.Right)
                return;
            string path = "";
            if (imageType == 4)
                path = SystemSetting.ClickImagePath_kuang;
            else if (imageType == 5)
                path = SystemSetting.ClickImagePath_wu;
            else
                return;
            if (FullImage != null)
                FullImage.Dispose();
            // The previous FullImage is disposed first; SetBits disposes its Bitmap copy.
            FullImage = GetImageDecryptPath(path);
            SetBits(new Bitmap(FullImage));
            lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// 复制图片提示关闭按钮事件
        /// </summary>
        private void CopyImgMessFormClose_Click(object sender, EventArgs e)
        {
            // Closing the copy tip stores IsCopyImgMessForm = "false" so 出图动画播放完毕 no longer shows
            // it. It then shows the avatar tip unless that tip was turned off the same way.
            if (copyImgMessForm.backImage != null)
            {
                copyImgMessForm.backImage.Dispose();
                copyImgMessForm.backImage = null;
            }
            copyImgMessForm.Close();
            copyImgMessForm.Dispose();
            Bll.Register.IsCopyImgMessForm = "false";
            if (string.IsNullOrEmpty(Bll.Register.IsAvaterMessForm) || Bll.Register.IsAvaterMessForm.ToLower() == "true")
            {
                if (avaterMessForm == null || avaterMessForm.IsDisposed)
                {
                    avaterMessForm = new TransKuangForm();
                    avaterMessForm.backImage = Properties.Resources.弹出提示3;
                    avaterMessForm.StartPosition = FormStartPosition.Manual;
                    // Bottom-right corner of picForm: 54 px in from its right edge and 72 px up
                    // from its bottom, the same offset ControlFormMove uses.
                    avaterMessForm.Location = new Point(picForm.Location.X + picForm.Width - 54, picForm.Location.Y + picForm.Height - 72);
                    avaterMessForm.Size = new System.Drawing.Size(99, 57);
                    avaterMessForm.MaximumSize = new Size(95, 57);
                    avaterMessForm.MinimumSize = new Size(99, 57);
                    // The plain Button is the close target at the tip's top-right corner.
                    Button button = new Button();
                    button.Name = "btn_closeAvaterMessForm";
                    button.Size = new Size(15, 15);
                    button.Location = new Point(84, 0);
                    button.Cursor = Cursors.Hand;
                    button.Click += new EventHandler(AvaterMessFormClose_Click);
                    avaterMessForm.Controls.Add(button);
                    avaterMessForm.TopMost = true;
                    avaterMessForm.Show(picForm);
                    if (txtWord != null)
                    {
                        txtWord.Focus();//2.1
                        txtWord.ImeMode = ImeMode.Hangul;//2.1
                    }
                }
                else
                {
                    avaterMessForm.TopMost = true;
                    avaterMessForm.Visible = true;
                }
            }
        }
        /// <summary>
        /// 形象提示关闭按钮事件
        /// </summary>
        private void AvaterMessFormClose_Click(object sender, EventArgs e)
        {
            // Stores IsAvaterMessForm = "false" so this tip is not shown again.
            if (avaterMessForm.backImage != null)
            {
                avaterMessForm.backImage.Dispose();
                avaterMessForm.backImage = null;
            }
            avaterMessForm.Close();
            avaterMessForm.Dispose();
            Bll.Register.IsAvaterMessForm = "false";
        }
        /// <summary>
        /// 开怀喊话后 图片区域的关闭按钮事件
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            // Drops the shown picture and returns to still image 4. combinationImage and
            // picBox.Image can be the same offline picture.
            if (combinationImage != null)
            {
                combinationImage.Dispose();
                combinationImage = null;
            }
            if (picBox.Image != null)
            {
                picBox.Image.Dispose();
                picBox.Image = null;
            }
            picForm.Visible = false;//隐藏图片区域
            if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                copyImgMessForm.Visible = false;
            if (messForm != null && !messForm.IsDisposed)
                messForm.Visible = false;
            lastManagerTime = DateTime.Now;
            imageType = 4;
            MainSetting();
        }

        private void picSearch_MouseMove(object sender, MouseEventArgs e)
        {
            // Every move swaps in a fresh resource image and disposes the old one.
            picSearch.Image.Dispose();
            picSearch.Image = Properties.Resources.回车粉色;
            lastManagerTime = DateTime.Now;
        }

        private void picSearch_MouseLeave(object sender, EventArgs e)
        {
            picSearch.Image.Dispose();
            picSearch.Image = Properties.Resources.回车灰色;
        }
        /// <summary>
        /// 默认30秒接到来自程序的服务请求，进行全局管理,系统后台管理
        /// </summary>
        private void timerManager_Elapsed(object sender, System.EventArgs e)
        {
            // Runs on the UI thread every 30 or 60 s. With network and no loaded user, it fetches
            // the user by Register.CurrentUserID.
            if (Program.isNetwork)
            {//获取用户信息
                if (UserInfoManager.CurrentUser == null || string.IsNullOrEmpty(UserInfoManager.CurrentUser.Username))
                {
                    userInfoManager = userInfoManager == null ? new UserInfoManager() : userInfoManager;
                    userInfoManager.GetUserInfoByID(Bll.Register.CurrentUserID);
                }
            }
            // Sleep starts after more than 30 s without activity in still state 4: strip 14 plays,
            // and its end switches to strip 15 in 动画帧播放完毕后.
            if ((DateTime.Now - lastManagerTime).TotalSeconds > 30 && imageType == 4)
            {//30秒鼠标没有移动
                imageType = 14;//休眠
                MainSetting();
                timerManager.Interval = 30000;//*60,1分钟，每个一段时间(30秒)看看有无需要其他服务请求
                lastManagerTime = DateTime.Now;
            }
            else if (imageType == 15)
            {//休眠的动画播放，重新调整动画间隔
                // In state 15 each tick counts once. At 30000 ms per tick, the fifth tick, about
                // 150 s in, wakes the character to state 4 and sets the check interval to 60000
                // ms.
                loopNum++;//计数休眠喊话
                if (loopNum >= 5)//1,5=15秒,60=3分钟
                {
                    loopNum = 0;
                    imageType = 4;//框是现实NO1的
                    MainSetting();
                    picShuo.Enabled = true;
                    picShuo.Visible = true;
                    picXiaoRenTou.Enabled = true;
                    picXiaoRenTou.Visible = true;
                    timerManager.Interval = 60000;//*60,1分钟，每个一段时间(1分钟)看看有无需要其他服务请求
                    lastManagerTime = DateTime.Now;
                }
            }
        }
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            // On the tray icon, only non-left clicks open the system menu, and not while a strip
            // plays.
            MouseEventArgs mea = e as MouseEventArgs;
            if (frame < frameCount)
                return;//动画正在播放,不响应，返回
            if (mea.Button == MouseButtons.Left)
                return;
            SysMenu();
        }
        private void IndexForm_MouseMove(object sender, MouseEventArgs e)
        {
            // Tracks whether the cursor is near a visible menu so Form1_MouseLeave can keep it
            // open. Any move over the form also wakes the character from state 15.
            if (sysMenuForm != null && sysMenuForm.Visible)
                MouseIsInMenu = IsMouseInSysMenuRect(Cursor.Position.X, Cursor.Position.Y);
            if (picMenuForm != null && picMenuForm.Visible)
                MouseIsInPICMenu = IsMouseInPICMenuRect(Cursor.Position.X, Cursor.Position.Y);
            if (imageType == 15)//跳出休眠动画
            {
                loopNum = 0;
                imageType = 4;
                MainSetting();
                picShuo.Enabled = true;
                picShuo.Visible = true;
                picXiaoRenTou.Enabled = true;
                picXiaoRenTou.Visible = true;
                timerManager.Interval = 60000;//*60,1分钟，每个一段时间(1分钟)看看有无需要其他服务请求
                lastManagerTime = DateTime.Now;
            }
        }
        private void txtWord_KeyUP(object sender, KeyEventArgs e)
        {
            // Enter in the text box sends with KeyEventArgs, so the playing-strip guard in
            // ShuoClick applies.
            if (e.KeyCode == Keys.Return)
            {
                ShuoClick(e);//开怀喊话
            }
            lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// 文本框双击事件
        /// </summary>
        private void txtWord_DoubleClick(object sender, EventArgs e)
        {
            TxtFocus();
        }
        /// <summary>
        /// 复制命令
        /// </summary>
        private void picForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C on picForm copies the watermarked picture when available, and otherwise the
            // shown one.
            if ((Control.ModifierKeys & Keys.Control) != 0 && e.KeyCode == Keys.C)
            {
                CopyImage();
            }
        }
        /// <summary>
        /// 左键单击图片触发事件
        /// </summary>
        private void IndexForm_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks are ignored while a strip plays; otherwise focus returns to the text box.
            if (frame < frameCount)
                return;//动画正在播放,不响应，返回
            if (txtWord != null)
            {
                txtWord.Focus();//2.1
                txtWord.ImeMode = ImeMode.Hangul;//2.1
            }
            if (e.Button == MouseButtons.Left)
            {
                if (sysMenuForm != null)
                {
                    if (sysMenuForm.controlForm != null)
                        sysMenuForm.controlForm.Hide();
                    sysMenuForm.Hide();
                }
                // A left click plays a one-shot strip: 19 from state 5 and 20 from state 4. When
                // it ends, 动画帧播放完毕后 restores 5 or 4 without calling MainSetting, so the strip's
                // last painted frame stays on screen.
                if (imageType == 5)
                {
                    imageType = 19;
                    MainSetting();
                }
                else if (imageType == 4)
                {
                    imageType = 20;
                    MainSetting();
                }

            }
            else if (e.Button == MouseButtons.Right)
            {
                SysMenu();
            }

        }
        /// <summary>
        /// 鼠标进入
        /// </summary>
        private void Form1_MouseEnter(object sender, EventArgs e)
        {
            // Closes the picture menu when the cursor is outside the horizontal span from
            // picForm's left edge to the menu's right edge, or outside picForm's vertical span.
            if (picMenuForm != null && !picMenuForm.IsDisposed)
            {
                bool isMoveRightRange = picMenuForm.Location.X + picMenuForm.Width < Cursor.Position.X || picForm.Location.X > Cursor.Position.X;
                bool isMoveDownRange = picForm.Location.Y + picForm.Height < Cursor.Position.Y || picForm.Location.Y > Cursor.Position.Y;
                if (isMoveRightRange || isMoveDownRange)
                {
                    if (picMenuForm.controlForm != null)
                    {
                        picMenuForm.controlForm.Close();
                        picMenuForm.controlForm.Dispose();
                        picMenuForm.controlForm = null;
                    }
                    picMenuForm.Close();
                    picMenuForm = null;
                }
            }
            if (sysMenuForm != null && !sysMenuForm.IsDisposed)
            {
                if (sysMenuForm.controlForm != null)
                    sysMenuForm.controlForm.Hide();
                sysMenuForm.Hide();
            }
        }
        /// <summary>
        /// 鼠标离开
        /// </summary>
        private void Form1_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the form closes the menus unless the cursor was last seen within 10 px of
            // them.
            if (!MouseIsInMenu && sysMenuForm != null)
            {
                if (sysMenuForm.controlForm != null)
                    sysMenuForm.controlForm.Hide();
                sysMenuForm.Hide();
            }
            if (!MouseIsInPICMenu && picMenuForm != null)
            {
                bool isMoveRightRange = picMenuForm.Location.X + picMenuForm.Width < Cursor.Position.X || picForm.Location.X > Cursor.Position.X;
                bool isMoveDownRange = picForm.Location.Y + picForm.Height < Cursor.Position.Y || picForm.Location.Y > Cursor.Position.Y;
                if (isMoveRightRange || isMoveDownRange)
                {
                    if (picMenuForm.controlForm != null)
                    {
                        picMenuForm.controlForm.Close();
                        picMenuForm.controlForm.Dispose();
                        picMenuForm.controlForm = null;
                    }
                    picMenuForm.Close();
                    picMenuForm = null;
                }
            }
        }
        /// <summary>
        /// 冒泡菜单失焦自动关闭
        /// </summary>
        private void menuForm_Deactivate(object sender, EventArgs e)
        {
            // The picture menu closes when it loses focus, unless the cursor is near it.
            if (!MouseIsInPICMenu && picMenuForm != null && picMenuForm.Visible)
            {
                if (picMenuForm.controlForm != null)
                {
                    picMenuForm.controlForm.Close();
                    picMenuForm.controlForm.Dispose();
                    picMenuForm.controlForm = null;
                }
                picMenuForm.Close();
                picMenuForm = null;
            }
        }
        /// <summary>
        /// 窗体位置移动了
        /// </summary>
        private void Form1_Move(object sender, EventArgs e)
        {
            // A move hides the system menu and closes the picture menu, since both were placed at
            // screen coordinates.
            if (sysMenuForm != null && sysMenuForm.Visible)
            {
                if (sysMenuForm.controlForm != null)
                    sysMenuForm.controlForm.Hide();

                sysMenuForm.Hide();
            }
            if (picMenuForm.controlForm != null)
            {
                picMenuForm.controlForm.Close();
                picMenuForm.controlForm.Dispose();
                picMenuForm.controlForm = null;
            }
            picMenuForm.Close();
            picMenuForm.Dispose();
            picMenuForm = null;
        }
        /// <summary>
        /// 鼠标是否在系统菜单区域内
        /// </summary>
        /// <param name="x">x为横坐标</param>
        /// <param name="y">y为纵坐标</param>
        private bool IsMouseInSysMenuRect(int x, int y)
        {
            // Adds a 10 px margin on each side. Bounds at (100, 200) with size 80×60 give (90,
            // 190) with size 100×80, so x from 90 to 189 and y from 190 to 269 count as inside.
            Rectangle rect = new Rectangle(sysMenuForm.Bounds.X - 10, sysMenuForm.Bounds.Y - 10, sysMenuForm.Width + 20, sysMenuForm.Height + 20);
            return rect.Contains(x, y);
        }
        /// <summary>
        /// 鼠标是否在图片菜单区域内
        /// </summary>
        /// <param name="x">x为横坐标</param>
        /// <param name="y">y为纵坐标</param>
        private bool IsMouseInPICMenuRect(int x, int y)
        {
            // Same 10 px margin around the picture menu.
            Rectangle rect = new Rectangle(picMenuForm.Bounds.X - 10, picMenuForm.Bounds.Y - 10, picMenuForm.Width + 20, picMenuForm.Height + 20);
            return rect.Contains(x, y);
        }
        /// <summary>
        /// 图片区域的鼠标右键菜单
        /// </summary>
        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click opens the picture menu beside picForm. The menu gets the watermarked
            // image and address when they exist, otherwise the shown image and combinationPath. A
            // left click closes it.
            if (e.Button == MouseButtons.Right)
            {
                if (picMenuForm == null || picMenuForm.IsDisposed)   //四个参数如果没有(判断)IsDisposed的话，那么在关闭主窗体后 会报错
                {
                    picMenuForm = new PicMenuForm();
                    //菜单失去焦点会关闭
                    picMenuForm.Deactivate += new EventHandler(menuForm_Deactivate);
                }
                picMenuForm.LoadMenuLabel();
                if (combImageWatermark != null)
                    picMenuForm.pic = combImageWatermark;
                else
                    picMenuForm.pic = picBox.Image;

                if (!string.IsNullOrEmpty(combPathWatermark))
                    picMenuForm.PicWebUrl = combPathWatermark;
                else
                    picMenuForm.PicWebUrl = combinationPath;
                // Placed 8 px to the right of picForm and 7 px above its top.
                picMenuForm.LocateForm(picForm.Location.X + picForm.Width + 8, picForm.Location.Y - 7);
                if (!picForm.Visible)
                    picMenuForm.Show();
                else
                    picMenuForm.Visible = true;
                picMenuForm.TopMost = true;
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (picMenuForm != null)
                {
                    if (picMenuForm.controlForm != null)
                    {
                        picMenuForm.controlForm.Close();
                        picMenuForm.controlForm.Dispose();
                        picMenuForm.controlForm = null;
                    }
                    picMenuForm.Close();
                    picMenuForm = null;
                }
            }
        }
        /// <summary>
        /// 窗体初始化操作
        /// </summary>
        public void MainLoad()
        {
            // The network timer starts first with no delay and then runs every 3000 ms. This form
            // registers itself in Program.indexFormInfo, which FormClosing reads.
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            TimerCallback timerDelegate = new TimerCallback(CheckNetwork);
            checkNetworkTimer = new System.Threading.Timer(timerDelegate, autoEvent, 0, 3000);
            TopMost = true;
            LoadFunction();//主要窗口消息业务逻辑添加
            Program.indexFormInfo = this;
            lastManagerTime = System.DateTime.Now;
            // Seeds the read-message list with the saved Register.LastMessage.
            if (!string.IsNullOrEmpty(Bll.Register.LastMessage))
            {
                messbll = messbll == null ? new MessageBll() : messbll;
                messbll.HaveReadMessageAdd(Bll.Register.LastMessage);
            }
            ControlFormMove();
        }
        /// <summary>
        /// 主窗口消息业务逻辑添加
        /// </summary>
        private void LoadFunction()
        {
            // Builds the satellite forms, reads the stored prompt flags, starts timerManager and
            // wires the press-and-drag handlers. It then plays either tutorial strip 21 or
            // box-appear strip 12.
            if (Program.TutorialIndexFormInfo != null)
                Program.TutorialIndexFormInfo.Hide();
            SetControls();//初始化窗体界面
            // An empty setting means true. Otherwise the text must parse as a bool, as written by
            // bool.ToString in the exit handler.
            Program.isShowQQ = string.IsNullOrEmpty(Bll.Register.IsSendPromptQQ) || Convert.ToBoolean(Bll.Register.IsSendPromptQQ);
            Program.isShowMSN = string.IsNullOrEmpty(Bll.Register.IsSendPromptMsn) || Convert.ToBoolean(Bll.Register.IsSendPromptMsn);
            if (timerManager == null)
            {  //系统后台业务逻辑
                timerManager = new Timer();
                timerManager.Interval = 30000;//30000默认一（半）分钟看看系统后台是否有新消息(30秒 = 30000毫秒)
            }
            timerManager.Tick += new EventHandler(timerManager_Elapsed);
            timerManager.Start();
            // A fresh frame timer is created before MainSetting, which sets its Interval and
            // enables it.
            timerSpeed = new Timer();//动画帧播放速度
            timerSpeed.Tick += new EventHandler(timerSpeed_Tick);
            #region 事件
            this.MouseDown += new MouseEventHandler(Form2_MouseDown);
            this.MouseUp += new MouseEventHandler(Form2_MouseUp);
            this.MouseMove += new MouseEventHandler(Form2_MouseMove);
            picSearch.MouseDown += new MouseEventHandler(button1_MouseDown);
            picSearch.MouseUp += new MouseEventHandler(picSerach_MouseUp);
            picSearch.MouseMove += new MouseEventHandler(button1_MouseMove);
            picShuo.MouseDown += new MouseEventHandler(button1_MouseDown);
            picShuo.MouseUp += new MouseEventHandler(picShuo_MouseUp);
            picShuo.MouseMove += new MouseEventHandler(button1_MouseMove);
            picXiaoRenTou.MouseDown += new MouseEventHandler(button1_MouseDown);
            picXiaoRenTou.MouseUp += new MouseEventHandler(picXiaoRenTou_MouseUp);
            picXiaoRenTou.MouseMove += new MouseEventHandler(button1_MouseMove);
            #endregion
            // The tutorial start fills in the first sentence with isTxtChange off, so the talking
            // strip does not start, and then plays strip 21.
            if (isOpenTutorial)//新手教程的第二步
            {
                isTxtChange = false;
                txtWord.Text = SystemSetting.Sentence[0];
                txtWord.Focus();//2.1
                txtWord.ImeMode = ImeMode.Hangul;//2.1
                imageType = 21;
                MainSetting();
                isTxtChange = true;
            }
            else
            {
                // When strip 12 ends, 动画帧播放完毕后 switches to start strip 1, whose end runs 开始动画播放完毕.
                imageType = 12;//框弹出
                MainSetting();
            }
            // The stored head and gender become the composition defaults.
            if (!string.IsNullOrEmpty(Bll.Register.SelectedHead))
            {//登录用户：选择发色头像号
                Bll.CombinationParameter.Head = Bll.Register.SelectedHead;
                Bll.CombinationParameter.Gender = Bll.Register.SelectedHeadGender;
            }
            if (!isOpenTutorial)
            {
                // A stored position is used only when both coordinates are positive. Otherwise the
                // form sits 30 px from the right and 20 px from the bottom of the working area: a
                // 1920×1040 area and a 735×377 form give (1155, 643).
                if (Bll.Register.Coordinate_x > 0 && Bll.Register.Coordinate_y > 0)
                {//记忆PC版上次退出的最后窗体位置
                    Location = new Point(Bll.Register.Coordinate_x, Bll.Register.Coordinate_y);
                    ControlFormMove();
                }
                else
                {//默认窗体位置
                    ScreenArea = Screen.GetWorkingArea(this);
                    int x = ScreenArea.Width - this.Width - 30;
                    int y = ScreenArea.Height - this.Height - 20;
                    Location = new Point(x, y);
                }
                isOpenTutorial = false;
            }
        }
        /// <summary>
        /// 检测网络状态
        /// </summary>
        /// <param name="stateInfo"></param>
        private static void CheckNetwork(Object stateInfo)
        {
            // Timer callback on a thread-pool thread; the static text helper is created on its
            // first run.
            if (newDetail == null)//初始化显示文字程序
            {
                newDetail = new NewDetailManager();
                newDetail.SetTxtList();
            }
            //检查网络可用性
            if (networkCheckIndex < 2) networkCheckIndex++;
            else networkCheckIndex = 0;
            // The index advances before the write: -1 → 0, 0 → 1, 1 → 2, 2 → 0.
            networkCheckResults[networkCheckIndex] = Common.CheckNetwork(WebServiceUrl.PingIP);
            // One success among the last three checks keeps Program.isNetwork true, so it turns
            // false only after three failures in a row, about 9 s. Results true, false, false still
            // count as online until the true slot is overwritten.
            Program.isNetwork = networkCheckResults[0] || networkCheckResults[1] || networkCheckResults[2];
        }
        /// <summary>
        /// 停止Timers
        /// </summary>
        internal void TimerStop()
        {
            // Stops the manager and message timers and aborts the composition and upload threads,
            // so none of them writes state after exit starts.
            if (timerManager != null)
            {
                timerManager.Stop();
                timerManager.Dispose();
                timerManager = null;
            }
            if (messageTimer != null)
            {
                messageTimer.Dispose();
                messageTimer = null;
            }
            if (tempCombination_thread != null)
            {
                tempCombination_thread.Abort();
                tempCombination_thread = null;
            }
            if (combination_thread != null)
            {
                combination_thread.Abort();
                combination_thread = null;
            }
            if (uploadWatermarkTimer != null)
            {
                uploadWatermarkTimer.Stop();
                uploadWatermarkTimer.Dispose();
                uploadWatermarkTimer = null;
            }
            if (uploadWatermark_thread != null)
            {
                uploadWatermark_thread.Abort();
                uploadWatermark_thread = null;
            }
        }
        /// <summary>
        /// 文本框获得焦点
        /// </summary>
        private void TxtFocus()
        {
            txtWord.Focus();//2.1改进开怀喊话狂按只出现一次输入法
            txtWord.ImeMode = ImeMode.Hangul;
            txtWord.SelectAll();
        }
        /// <summary>
        /// 复制图片至粘贴板上
        /// </summary>
        private void CopyImage()
        {
            // Downloads the watermarked picture once per picture; StopAndStart clears the cached
            // copy for the next send.
            if (!string.IsNullOrEmpty(combPathWatermark) && combImageWatermark == null)//把图片复制到图片粘帖板上 (downloaded once for each picture)
            {
                offLinePhoto = offLinePhoto == null ? new OffLinePhoto(Application.StartupPath) : offLinePhoto;
                combImageWatermark = CombinationBll.GetImageByWebPath(combPathWatermark);
            }
            // Falls back to the shown picture, so an offline picture is copied without a
            // watermark.
            if (combImageWatermark != null)
                Clipboard.SetImage(combImageWatermark);
            else if (picBox != null && picBox.Image != null)
                Clipboard.SetImage(picBox.Image);
        }
        /// <summary>
        /// 系统右键菜单
        /// </summary>
        private void SysMenu()
        {
            if (sysMenuForm == null || sysMenuForm.IsDisposed)
                sysMenuForm = new SysMenuForm();
            // Box states 10, 12 and 13 set the menu's isExit flag; other states clear it.
            if (imageType == 10 || imageType == 12 || imageType == 13)//框弹出
                sysMenuForm.isExit = true;
            else
                sysMenuForm.isExit = false;
            sysMenuForm.SettingText();
            sysMenuForm.TopMost = true;
            if (!sysMenuForm.Visible)
                sysMenuForm.Show();
            else
                sysMenuForm.Visible = true;
            if (sysMenuForm.controlForm != null)
                sysMenuForm.controlForm.Visible = true;
            int x = 0, y = 0;
            int tempX = Cursor.Position.X;
            int tempY = Cursor.Position.Y;
            // Placement is against the primary screen. With the right edge at 1920, a cursor x of
            // 1850 and a 120 px wide menu leave only 70 px, so x becomes 1730. A cursor 50 px from
            // the top with a 200 px tall menu opens below the cursor; otherwise the menu sits
            // above it.
            Screen s = Screen.PrimaryScreen;
            //靠顶边和最右端
            if (s.Bounds.Right - tempX < sysMenuForm.Width)
                x = tempX - sysMenuForm.Width;
            else
                x = tempX;
            if (tempY - s.Bounds.Top < sysMenuForm.Height)
                y = tempY;
            else
                y = tempY - sysMenuForm.Height;
            sysMenuForm.LocateForm(x, y);
            lastManagerTime = System.DateTime.Now;//减缓上次进行管理时间，鼠标右键不算进全局管理
        }
        /// <summary>
        /// 设置界面管理 区分框样式和面子
        /// </summary>
        /// <param name="setType">1新手教程 5开始喊话  6合成  8退出 9退出后再次执行新手教程</param>
        /// <param name="isEnabled"></param>
        public void SettingForm(int setType, bool isEnabled)
        {
            // isEnabled true first hides every satellite form and disables the buttons. setType
            // then picks the state: 1 → 5, 2 → 6, 3 → 4, 5 → 10, 7 → exit 11, 9 → 1. 8 does
            // nothing, and 6 starts an offline composition.
            if (isEnabled)//停止全部
            {
                picClose.Enabled = false;
                picShuo.Enabled = false;
                picSearch.Enabled = false;
                if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                    avaterMessForm.Visible = false;
                if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                    copyImgMessForm.Visible = false;
                if (wordForm != null && !wordForm.IsDisposed)
                    wordForm.Visible = false;
                picXiaoRenTou.Enabled = false;
                if (picForm != null && !picForm.IsDisposed)
                    picForm.Visible = false;
                if (messForm != null && !messForm.IsDisposed)
                    messForm.Visible = false;
                if (sysMessForm != null && !sysMessForm.IsDisposed)
                    sysMessForm.Visible = false;
                if (avatarForm != null)
                {
                    avatarForm.Visible = false;
                    if (avatarForm.controlForm != null)
                        avatarForm.controlForm.Visible = false;
                }
            }
            switch (setType)
            {
                case 1:
                    imageType = 5;//点击出框时图片区域的状态
                    MainSetting();
                    break;
                case 2:
                    imageType = 6;//点头像出框时图片区域的状态
                    MainSetting();
                    break;
                case 3:
                    imageType = 4;//开怀喊话生成图片的过程中，先显示火箭加载返回结果，所以火箭通过在播放动画过程来允许用户让火箭保持多久时间(再显示刚返回结果)
                    MainSetting();
                    break;
                case 5:
                    imageType = 10;//框弹入
                    MainSetting();
                    picShuo.Enabled = true;
                    picShuo.Visible = true;
                    break;
                case 6:
                    // Case 6 needs network; offline it reports the problem and returns to still
                    // state 4. Otherwise it clears the text with isTxtChange off, empties the
                    // sentence, resets through StopAndStart(true), and draws a picture on
                    // tempCombination_thread for the waiting strip to pick up.
                    if (!Program.isNetwork)
                    {
                        MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                        imageType = 4;
                        MainSetting();
                        return;
                    }
                    if (txtWord != null)
                    {
                        isTxtChange = false;
                        txtWord.Text = "";
                    }
                    CombinationParameter.Sentence = "";
                    StopAndStart(true);
                    tempCombination_thread = new Thread(new ThreadStart(TempCombition));
                    tempCombination_thread.Name = "tempCombination_thread";
                    tempCombination_thread.IsBackground = true;
                    tempCombination_thread.Start();
                    isTxtChange = true;
                    break;
                case 7:
                    imageType = 11;//退出
                    MainSetting();
                    break;
                case 8:
                    break;
                case 9:
                    imageType = 1;
                    MainSetting();
                    break;
            }
        }
        /// <summary>
        /// 打开部分控件 窗体合成成功或失败时打开
        /// </summary>
        public void OpenControls()
        {
            // Re-enables and shows the send controls and the text form after a send ends, hides
            // picForm and realigns the satellite forms.
            picClose.Visible = true;
            picShuo.Visible = true;
            picSearch.Visible = true;
            if (picSearch.Image != null)
                picSearch.Image.Dispose();
            picSearch.Image = Properties.Resources.回车灰色;
            picClose.Enabled = true;
            picShuo.Enabled = true;
            picSearch.Enabled = true;
            txtWord.Visible = true;
            txtWord.ForeColor = Color.Black;
            txtWord.Enabled = true;
            txtWord.Focus();//2.1改进开怀喊话狂按只出现一次输入法
            txtWord.ImeMode = ImeMode.Hangul;
            wordForm.Visible = true;
            wordForm.TopMost = true;
            picXiaoRenTou.Enabled = true;
            picXiaoRenTou.Visible = true;
            if (picForm != null)
                picForm.Visible = false;
            ControlFormMove();
        }
        /// <summary>
        /// 图片设置默认值
        /// </summary>
        private void MainSetting()//尽量避免使用Application.DoEvents();方法
        {//新建后为true 
            // Resets frame, frees the previous strip, and loads the strip for imageType together
            // with its interval, frame size, count and loop flag. Enabling timerSpeed then paints
            // one frame per tick. Still states 4 and 5 instead stop the timer, zero frameCount and
            // paint once.
            haveHandle = true; //设置没有问题
            frame = 0;
            if (FullImage != null)
            {
                FullImage.Dispose();
                FullImage = null;
            }
            if (img != null)
            {
                img.Dispose();
                img = null;
            }
            switch (imageType)
            {
                case 1://1开始界面
                    {
                        // Frame i of a strip is the slice starting at x = frameWidth × i, so a
                        // strip image must be frameCount frames wide.
                        timerSpeed.Interval = SystemSetting.MainInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.MainImagePath);
                        frameCount = SystemSetting.MainFrameCount;
                        frameWidth = SystemSetting.MainFrameWidth;
                        frameHeight = SystemSetting.MainFrameHeight;
                        isLoop = SystemSetting.MainIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 2://2.等待出图界面
                    {
                        timerSpeed.Interval = SystemSetting.ReadyInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.ReadyImagePath);
                        frameCount = SystemSetting.ReadyFrameCount;
                        frameWidth = SystemSetting.ReadyFrameWidth;
                        frameHeight = SystemSetting.ReadyFrameHeight;
                        isLoop = SystemSetting.ReadyIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 3://3.出图界面
                    {
                        timerSpeed.Interval = SystemSetting.CombinationInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.CombinationImagePath);
                        frameCount = SystemSetting.CombinationFrameCount;
                        frameWidth = SystemSetting.CombinationFrameWidth;
                        frameHeight = SystemSetting.CombinationFrameHeight;
                        isLoop = SystemSetting.CombinationIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 4://4.空闲界面(框弹出)
                    {
                        timerSpeed.Stop();
                        frameCount = 0;
                        frame = 0;
                        isLoop = false;
                        FullImage = GetImageDecryptPath(SystemSetting.StaticImagePath_kuang);
                        if (FullImage != null)
                        {
                            SetBits(new Bitmap(FullImage));
                            FullImage.Dispose();
                            FullImage = null;
                        }
                    }
                    break;
                case 5://5.空闲界面(无框)
                    {
                        timerSpeed.Stop();
                        frameCount = 0;
                        frame = 0;
                        isLoop = false;
                        FullImage = GetImageDecryptPath(SystemSetting.StaticImagePath_wu);
                        if (FullImage != null)
                        {
                            SetBits(new Bitmap(FullImage));
                            FullImage.Dispose();
                            FullImage = null;
                        }
                    }
                    break;
                case 6:
                    {//6.等待生成头像
                        timerSpeed.Interval = SystemSetting.WaitAvatarInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.WaitAvatarImagePath);
                        frameCount = SystemSetting.WaitAvatarFrameCount;
                        frameWidth = SystemSetting.WaitAvatarFrameWidth;
                        frameHeight = SystemSetting.WaitAvatarFrameHeight;
                        isLoop = SystemSetting.WaitAvatarIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;

                case 8://8.说话
                    {
                        timerSpeed.Interval = SystemSetting.SpeakInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.SpeakImagePath);
                        frameCount = SystemSetting.SpeakFrameCount;
                        frameWidth = SystemSetting.SpeakFrameWidth;
                        frameHeight = SystemSetting.SpeakFrameHeight;
                        isLoop = SystemSetting.SpeakIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 9://9.发送
                    {
                        timerSpeed.Interval = SystemSetting.SendInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.SendImagePath);
                        frameCount = SystemSetting.SendFrameCount;
                        frameWidth = SystemSetting.SendFrameWidth;
                        frameHeight = SystemSetting.SendFrameHeight;
                        isLoop = SystemSetting.SendIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 10://10.空闲框弹出来
                    {
                        timerSpeed.Interval = SystemSetting.SmallInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.SmallImagePath);
                        frameCount = SystemSetting.SmallFrameCount;
                        frameWidth = SystemSetting.SmallFrameWidth;
                        frameHeight = SystemSetting.SmallFrameHeight;
                        isLoop = SystemSetting.SmallIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 11:
                    {//11退出
                        timerSpeed.Interval = SystemSetting.ExitInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.ExitImagePath);
                        frameCount = SystemSetting.ExitFrameCount;
                        frameWidth = SystemSetting.ExitFrameWidth;
                        frameHeight = SystemSetting.ExitFrameHeight;
                        isLoop = SystemSetting.ExitIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 12:
                    {//12框弹出
                        timerSpeed.Interval = SystemSetting.BoxAppearInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.BoxAppearImagePath);
                        frameCount = SystemSetting.BoxAppearFrameCount;
                        frameWidth = SystemSetting.BoxAppearFrameWidth;
                        frameHeight = SystemSetting.BoxAppearFrameHeight;
                        isLoop = SystemSetting.BoxAppearIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 14:
                    {//休眠
                        timerSpeed.Interval = SystemSetting.SleepyInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.SleepyImagePath);
                        frameCount = SystemSetting.SleepyFrameCount;
                        frameWidth = SystemSetting.SleepyFrameWidth;
                        frameHeight = SystemSetting.SleepyFrameHeight;
                        isLoop = SystemSetting.SleepyIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 15:
                    {//休眠 清理头发
                        timerSpeed.Interval = SystemSetting.SleepyLoopInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.SleepyLoopImagePath);
                        frameCount = SystemSetting.SleepyLoopFrameCount;
                        frameWidth = SystemSetting.SleepyLoopFrameWidth;
                        frameHeight = SystemSetting.SleepyLoopFrameHeight;
                        isLoop = SystemSetting.SleepyLoopIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 16:
                    {//新形象
                        timerSpeed.Interval = SystemSetting.NewAvatarInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.NewAvatarImagePath);
                        frameCount = SystemSetting.NewAvatarFrameCount;
                        frameWidth = SystemSetting.NewAvatarFrameWidth;
                        frameHeight = SystemSetting.NewAvatarFrameHeight;
                        isLoop = SystemSetting.NewAvatarIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 17:
                    {//今日温馨提示
                        timerSpeed.Interval = SystemSetting.ToDayPromptInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.ToDayPromptImagePath);
                        frameCount = SystemSetting.ToDayPromptFrameCount;
                        frameWidth = SystemSetting.ToDayPromptFrameWidth;
                        frameHeight = SystemSetting.ToDayPromptFrameHeight;
                        isLoop = SystemSetting.ToDayPromptIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 18:
                    {//消息可用
                        timerSpeed.Interval = SystemSetting.MessInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.MessImagePath);
                        frameCount = SystemSetting.MessFrameCount;
                        frameWidth = SystemSetting.MessFrameWidth;
                        frameHeight = SystemSetting.MessFrameHeight;
                        isLoop = SystemSetting.MessIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 19:
                    {//单击小人瞪眼下
                        timerSpeed.Interval = SystemSetting.BlinkInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.BlinkImagePath);
                        frameCount = SystemSetting.BlinkFrameCount;
                        frameWidth = SystemSetting.BlinkFrameWidth;
                        frameHeight = SystemSetting.BlinkFrameHeight;
                        isLoop = SystemSetting.BlinkIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 20:
                    {//单击小人瞪眼上
                        // Same timing and size as strip 19, with the second blink image.
                        timerSpeed.Interval = SystemSetting.BlinkInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.BlinkImagePath2);
                        frameCount = SystemSetting.BlinkFrameCount;
                        frameWidth = SystemSetting.BlinkFrameWidth;
                        frameHeight = SystemSetting.BlinkFrameHeight;
                        isLoop = SystemSetting.BlinkIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;
                case 21:
                    {//单击文本跳转到第一次打开(新手教程)开情
                        // Uses the today-prompt timing and size with the No1Prompt image.
                        timerSpeed.Interval = SystemSetting.ToDayPromptInterval;
                        FullImage = GetImageDecryptPath(SystemSetting.No1PromptImagePath);
                        frameCount = SystemSetting.ToDayPromptFrameCount;
                        frameWidth = SystemSetting.ToDayPromptFrameWidth;
                        frameHeight = SystemSetting.ToDayPromptFrameHeight;
                        isLoop = SystemSetting.ToDayPromptIsLoop;
                        timerSpeed.Enabled = true;
                    }
                    break;

                default://1.默认
                    {
                        // Codes without a case stop the timer and paint the boxed still image,
                        // leaving frameCount unchanged.
                        timerSpeed.Stop();
                        FullImage = GetImageDecryptPath(SystemSetting.StaticImagePath_kuang);
                        if (FullImage != null)
                            SetBits(new Bitmap(FullImage));
                    }
                    break;
            }
        }
        /// <summary>
        /// 获取动画加密路径的图片
        /// </summary>
        /// <param name="path">初始化类后SystemSetting类下的对应属性值</param>
        /// <returns>解密图片</returns>
        private Image GetImageDecryptPath(string path)
        {
            // Paths are appended directly to Application.StartupPath, so they must begin with a
            // separator. The file is opened shared, decrypted whole by Common.DecryptFile and
            // copied into a Bitmap. The return value is the img field itself, so it stays valid
            // only until the next call or until MainSetting disposes it. An empty path, no data or
            // any error gives null.
            if (string.IsNullOrEmpty(path))
                return null;
            FileStream fileStream = null;
            MemoryStream memoryStream = null;
            try
            {
                string fileName = Application.StartupPath + path;
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                //解密
                byte[] data = Common.DecryptFile(fileStream, "YOUR_RESOURCE_KEY");
                if (data != null)
                {
                    memoryStream = new MemoryStream(data);
                    if (img != null)//否则放多了，程序越来越卡，可以第内存不够
                    {
                        img.Dispose();
                        img = null;
                    }
                    // A copy, because an image read from a stream needs that stream for its whole life.
                    using (Image loaded = Image.FromStream(memoryStream))
                        img = new Bitmap(loaded);
                }
                else
                    img = null;
            }
            catch (Exception ex)
            {
                // A strip that cannot be read gives null, not the previous, disposed strip.
                img = null;
                Console.WriteLine(ex.Message);
                StatisticsData.CrashData("图片解密[函数:GetImageDecryptPath_IndexForm]:", ex.Message);
                // A read failure is also logged and reported through Program.ErrorCach(3).
                Program.ErrorCach(3);
            }
            finally
            {
                // Both streams are closed whatever happened; the copy made at load keeps img
                // independent of them.
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream.Dispose();
                    memoryStream = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return img;
        }
        /// <summary>
        /// 初始化窗体界面
        /// </summary>
        private void SetControls()
        {
            // Disposes and rebuilds every satellite form, then builds the controls of the text
            // form and the picture form. The visibility checks below pass each time, because
            // freshly created forms are not visible.
            if (notifyIcon1 != null)
                notifyIcon1.Visible = true;
            if (picForm != null)
                picForm.Dispose();
            picForm = new AbnormityForm();
            if (wordForm != null)
                wordForm.Dispose();
            wordForm = new Form();
            if (picMenuForm != null)
                picMenuForm.Dispose();
            picMenuForm = new PicMenuForm();
            if (sysMenuForm != null)
                sysMenuForm.Dispose();
            sysMenuForm = new SysMenuForm();
            if (messForm != null)
                messForm.Dispose();
            messForm = new TransKuangForm();
            if (avatarForm != null)
                avatarForm.Dispose();
            avatarForm = new AvatarForm();
            if (wordForm == null || !wordForm.Visible)
            {
                txtWord = new TextBox();
                txtWord.Name = "txtWord";
                txtWord.Size = new System.Drawing.Size(126, 19);
                txtWord.MaxLength = 100;
                txtWord.Font = new Font("新宋体", 9f, System.Drawing.FontStyle.Regular);
                txtWord.Location = new Point(3, 4);
                txtWord.BorderStyle = BorderStyle.None;
                // This later MaxLength of 30 replaces the 100 set above.
                txtWord.MaxLength = 30;
                txtWord.TextChanged += new EventHandler(txtWord_TextChanged);
                txtWord.KeyUp += new KeyEventHandler(txtWord_KeyUP);
                txtWord.DoubleClick += new EventHandler(txtWord_DoubleClick);
                txtWord.ImeMode = ImeMode.Hangul;
                txtWord.Visible = true;
                picSearch = new PictureBox();
                picSearch.Cursor = Cursors.Hand;
                picSearch.Location = new Point(134, 1);
                picSearch.Name = "picSearch";
                picSearch.SizeMode = PictureBoxSizeMode.AutoSize;
                picSearch.TabIndex = 18;
                picSearch.TabStop = false;
                picSearch.Visible = false;
                picSearch.Image = Properties.Resources.回车灰色;
                picSearch.MouseMove += new MouseEventHandler(picSearch_MouseMove);
                picSearch.MouseLeave += new EventHandler(picSearch_MouseLeave);
                picSearch.Visible = true;
                wordForm.BackgroundImage = Properties.Resources.wordKuang;
                wordForm.Controls.Add(picSearch);
                wordForm.Controls.Add(txtWord);
                wordForm.ShowIcon = false;
                wordForm.ShowInTaskbar = false;
                wordForm.FormBorderStyle = FormBorderStyle.None;
                wordForm.StartPosition = FormStartPosition.Manual;
                wordForm.Size = new Size(153, 20);
                wordForm.MinimumSize = new Size(153, 20);
                wordForm.MaximumSize = new Size(153, 20);
                // Same (393, 282) offset that ControlFormMove uses.
                wordForm.Location = new Point(Location.X + 393, Location.Y + 282);
            }
            if (picForm == null || !picForm.Visible)
            {
                // picBox fills picForm at 150×150 with a loading image as its error image.
                // lblLoading, added first, sits at its top, above picBox, while an upload runs.
                picBox = new AbnormityPictureBox();
                picBox.Name = "picBox";
                picBox.ErrorImage = Properties.Resources.loading;
                picBox.Size = new Size(150, 150);
                picBox.BackColor = Color.Transparent;
                picBox.Image = Properties.Resources._150圆角;
                picBox.BackColor = Color.Transparent;
                picBox.BorderStyle = BorderStyle.None;
                picBox.SizeMode = PictureBoxSizeMode.StretchImage;
                picBox.MouseDown += new MouseEventHandler(picBox_MouseDown);
                picBox.BackColor = Color.Transparent;
                picBox.BackgroundImage = Properties.Resources._150圆角;
                lblLoading = new Label();
                lblLoading.Text = " 发送中,请耐心等待...";
                lblLoading.Visible = false;
                lblLoading.Font = new Font("新宋体", 9f);
                lblLoading.ForeColor = Color.FromArgb(229, 25, 132);
                lblLoading.BackColor = Color.FromArgb(251, 240, 247);
                lblLoading.Size = new Size(150, 16);
                picForm.Controls.Add(lblLoading);
                picForm.Controls.Add(picBox);
                picForm.ShowIcon = false;
                picForm.ShowInTaskbar = false;
                picForm.FormBorderStyle = FormBorderStyle.None;
                picForm.BackColor = Color.White;
                picForm.StartPosition = FormStartPosition.Manual;
                picForm.KeyDown += new KeyEventHandler(picForm_KeyDown);
                // Entering and leaving this form close the menus.
                this.MouseEnter += new EventHandler(Form1_MouseEnter);
                this.MouseLeave += new EventHandler(Form1_MouseLeave);
            }
            if (messForm == null || !picForm.Visible)
            {
                messForm.SetBits(Properties.Resources.提示2);
                MessFormLoad();
            }
            notifyIcon1.ContextMenuStrip = contextMenuStrip1;
            notifyIcon1.Visible = true;
            //初始化推送(web)
            string shareFile = Application.StartupPath + @"\LIB\Share.html";
            // The share page is loaded once if the file exists. ObjectForScripting = this lets its
            // script call JSCall, and Send calls its functions.
            if (wbSend == null && File.Exists(shareFile))
            {
                wbSend = new WebBrowser();
                this.SuspendLayout();
                wbSend.Location = new System.Drawing.Point(12, 50);
                wbSend.MinimumSize = new System.Drawing.Size(20, 20);
                wbSend.Name = "wbSend";
                wbSend.Size = new System.Drawing.Size(20, 20);
                wbSend.TabIndex = 2;
                wbSend.Url = new System.Uri(shareFile);
                wbSend.ObjectForScripting = this;
                this.Controls.Add(wbSend);
            }
        }
        private void MessFormLoad()
        {
            // Sets up the tip layer as a borderless form without a taskbar entry, at offset (380,
            // 250).
            messForm.StartPosition = FormStartPosition.Manual;
            messForm.ShowIcon = false;
            messForm.ShowInTaskbar = false;
            messForm.FormBorderStyle = FormBorderStyle.None;
            messForm.BackColor = Color.FromArgb(252, 230, 243);
            messForm.Location = new System.Drawing.Point(Location.X + 380, Location.Y + 250);
        }
        #region 透明窗体代替图片
        /// <summary>
        /// 创建扩展窗口样式
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // UpdateLayeredWindow in SetBits works only on layered windows, so SetBits
                // depends on this flag.
                cp.ExStyle |= Win32.WS_EX_LAYERED;  //创建分层扩展窗体
                return cp;
            }
        }

        ///<summary>
        ///在指定窗口使用指定的 32 位 ARGB 图像更新此窗口的（像素颜色）的位置
        ///</summary>
        // ,ref Win32.Size psize 在屏幕上新的窗体的大小(psize.设为当前窗口宽度，高度 )
        //, ref Win32.Point pptDst 在屏幕上新的位置(pptDst.设当前窗体坐标)
        public void SetBits(Bitmap bitmap)
        {
            // Paints a 32-bit ARGB bitmap as the whole window through UpdateLayeredWindow, at the
            // current Left and Top and at the bitmap's size. While haveHandle is false it does
            // nothing. Once past the checks it disposes the bitmap it was given, so callers pass a
            // fresh copy such as new Bitmap(image), which is 32-bit ARGB and passes the format
            // check.
            if (!haveHandle)
                return;
            // Other formats throw before any handle is taken, and this exception is not caught
            // here.
            if (!(Image.IsCanonicalPixelFormat(bitmap.PixelFormat)
              && Image.IsAlphaPixelFormat(bitmap.PixelFormat)))
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");

            IntPtr oldBits = IntPtr.Zero;
            IntPtr screenDC = Win32.GetDC(IntPtr.Zero);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr memDc = Win32.CreateCompatibleDC(screenDC);

            try
            {
                Win32.Point topLoc = new Win32.Point(Left, Top);
                Win32.Size bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
                Win32.BLENDFUNCTION blendFunc = new Win32.BLENDFUNCTION();
                Win32.Point srcLoc = new Win32.Point(0, 0);

                // The GDI copy of the bitmap is selected into the memory DC that
                // UpdateLayeredWindow reads from.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);

                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                // A constant alpha of 255 adds no overall fading, so each pixel's own alpha alone
                // sets its transparency.
                blendFunc.SourceConstantAlpha = 255; //255透明
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            catch (Exception ex)
            {
                StatisticsData.CrashData("窗体图片更改[函数:SetBits_IndexForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                Program.ErrorCach(3);
            }
            finally
            {
                // Cleanup restores the DC's old object before deleting the GDI bitmap, then
                // releases the screen DC and deletes the memory DC.
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                //解决内存资源占用
                Win32.DeleteDC(memDc);
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
            }
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            // These styles and haveHandle are set when the handle is created, the earliest point
            // at which SetBits can paint.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
            base.OnHandleCreated(e);
            haveHandle = true;//新建后为true 
        }
        private void SetStyles()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();
        }
        #endregion
        #region 拖动窗体
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            // Dragging the form itself: the offsets work as in button1_MouseDown, and every move
            // calls GetNewLocation.
            if (e.Button == MouseButtons.Right)
                return;//右键不拖动
            mouseDown = true;
            lastManagerTime = System.DateTime.Now;
            leftOffset = Cursor.Position.X - this.Left;
            topOffset = Cursor.Position.Y - this.Top;
        }

        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
            lastManagerTime = System.DateTime.Now;
        }
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                GetNewLocation();
            }
            lastManagerTime = System.DateTime.Now;
        }
        /// <summary>
        /// 获取新的窗口位置信息
        /// </summary>
        private void GetNewLocation()
        {
            // Clamps the new position with margins that let the form extend past the primary
            // screen's left, top and right edges; state 10 uses the wider box margins. With a
            // 1920×1080 screen and a 735×377 form, minLeft = -385, maxLeft = 1920 + 100 - 735 =
            // 1285, minTop = -215 and maxTop = 703. A wanted (1400, -300) therefore lands at
            // (1285, -215).
            int textBoxToFormLeft2 = textBoxToFormLeft;
            int xiaoRenTouToFormTop2 = xiaoRenTouToFormTop;
            int openBoxToFormRight2 = openBoxToFormRight;
            if (imageType == 10)//框弹出
            {
                textBoxToFormLeft2 = boxToFormLeft;
                xiaoRenTouToFormTop2 = boxToFormTop;
                openBoxToFormRight2 = boxToFormRight;
            }
            Screen s = Screen.PrimaryScreen;
            Point newLocation = new Point(0, 0);
            int newFormLeft = Cursor.Position.X - leftOffset;
            int newFormTop = Cursor.Position.Y - topOffset;
            //防剪切成屏幕
            int minLeft = s.Bounds.Left - textBoxToFormLeft2;
            int minTop = s.Bounds.Top - xiaoRenTouToFormTop2;
            ///窗体右边框坐标
            int maxLeft = s.Bounds.Right + openBoxToFormRight2 - this.Width;
            ///窗体上边框坐标
            int maxTop = s.Bounds.Bottom - this.Height;
            // Only the bound nearer to the wanted position is tested, which gives the same result
            // as clamping to both while minLeft is below maxLeft.
            if (maxLeft - newFormLeft < newFormLeft - minLeft)
                newLocation.X = newFormLeft < maxLeft ? newFormLeft : maxLeft;
            else
                newLocation.X = newFormLeft > minLeft ? newFormLeft : minLeft;
            //防剪切成屏幕
            if (maxTop - newFormTop < newFormTop - minTop)
                newLocation.Y = newFormTop < maxTop ? newFormTop : maxTop;
            else
                newLocation.Y = newFormTop > minTop ? newFormTop : minTop;
            // The satellite forms follow through ControlFormMove.
            Location = newLocation;
            ControlFormMove();
        }
        /// <summary>
        /// 移动窗口坐标
        /// </summary>
        public void ControlFormMove()
        {
            // These offsets must match the ones used when each form is first placed: text (393,
            // 282), picture (394, 98), avatar (230, 65), tip (380, 250) and message (273, 52). The
            // two small tips follow picForm instead of this form.
            if (wordForm != null && !wordForm.IsDisposed)
                wordForm.Location = new System.Drawing.Point(Location.X + 393, Location.Y + 282);
            if (picForm != null && !picForm.IsDisposed)
                picForm.Location = new Point(Location.X + 394, Location.Y + 98);
            if (avatarForm != null && !avatarForm.IsDisposed)
            {
                avatarForm.Location = new Point(Location.X + 230, Location.Y + 65);
                avatarForm.ControlFormMove(Location.X + 230, Location.Y + 65);
            }
            if (messForm != null && !messForm.IsDisposed)
                messForm.Location = new Point(Location.X + 380, Location.Y + 250);
            if (sysMessForm != null && !sysMessForm.IsDisposed)
                sysMessForm.Location = new Point(Location.X + 273, Location.Y + 52);
            if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                avaterMessForm.Location = new Point(picForm.Location.X + picForm.Width - 54, picForm.Location.Y + picForm.Height - 72);
            if (copyImgMessForm != null && !copyImgMessForm.IsDisposed)
                copyImgMessForm.Location = new Point(picForm.Location.X - 55, picForm.Location.Y + 90);
        }
        #endregion
        /// <summary>
        /// 定时事件
        /// </summary>
        private void timerSpeed_Tick(object sender, EventArgs e)
        {
            // A failed composition ends the waiting strip at the next tick instead of at its end.
            // The form returns to still state 4, the controls are restored, and ErrorCach(1) is
            // reported.
            if (imageType == 2 && isTimeout)
            {//等待出图动画播放时（30表示最多30秒）
                isTimeout = false;
                imageType = 4;
                MainSetting();
                OpenControls();
                Program.ErrorCach(1);//合成超时
            }
            动画帧播放完毕后();
        }
        /// <summary>
        /// 每隔一段时间（播放完一帧帧动画），需要判断应该如何显示是静态图片还是动态图片，如果是动态图片还需要判断下一帧应该显示成甚么样的状态
        /// </summary>
        private void 动画帧播放完毕后()
        {
            // Each tick paints the current frame and then increments it; the tick after the last
            // frame handles the end. With frameCount 8, ticks paint frames 0 to 7, and the ninth
            // tick runs the end logic without painting.
            if (frame >= frameCount)//帧动画播放完毕后//当播放到最好一张图时，需要播放它，因为frame是从0开始计数的。
            {
                frame = 0;//播完一轮置0
                // Non-looping strips stop the timer, zero frameCount and free the strip, so guards
                // that test frame < frameCount see the form as idle. Looping strips start again at
                // frame 0 on the next tick.
                if (!isLoop)//如果不是循环
                {
                    frameCount = 0;
                    timerSpeed.Enabled = false;//如果播放完毕（timer.disable）  isLoop=flase代表动画播放完一次就停止播放
                    if (FullImage != null)
                    {
                        FullImage.Dispose();
                        FullImage = null;
                    }
                }
                // After a strip ends, the state decides the next step; most branches chain into
                // another MainSetting call or a handler named after the strip.
                if (imageType == 3)
                {//如果是“出图”
                    出图动画播放完毕();
                }
                else
                {
                    if (imageType == 1)
                    { //如果是开始
                        开始动画播放完毕();
                    }
                    else if (imageType == 2)
                    {//等待出图动画播放时
                        等待出图动画播放完毕();
                    }
                    else if (imageType == 11)
                    {//退出
                        退出动画播放完毕();
                    }
                    else if (imageType == 12)//框弹出，然后自动枯停留
                    {
                        imageType = 1;//回到开始界面
                        MainSetting();
                    }
                    else if (imageType == 14)//待显示2次休眠动画
                    {
                        imageType = 15;//跳到清理头发
                        MainSetting();
                        lastManagerTime = DateTime.Now;
                    }
                    else if (imageType == 16)//待显示整理喊话区动画
                    {
                        OpenControls();
                    }
                    else if (imageType == 6)//等待生成头像动画播放完毕
                    {
                        等待生成头像动画播放完毕();
                    }
                    else if (imageType == 19)
                    {
                        // The blink strips return to their still state without repainting.
                        imageType = 5;
                    }
                    else if (imageType == 20)
                    {
                        imageType = 4;
                    }
                    else if (imageType == 21)
                    {
                        // At the end of tutorial strip 21, the text form is shown with the send
                        // button and the controls reopen.
                        wordForm.BackColor = Color.White;
                        picSearch.Visible = true;
                        wordForm.Location = new Point(Location.X + 393, Location.Y + 282);
                        wordForm.Size = new Size(153, 20);
                        wordForm.MaximumSize = new Size(153, 20);
                        wordForm.MinimumSize = new Size(153, 20);
                        if (!wordForm.Visible)
                            wordForm.Show(this);
                        else
                            wordForm.Visible = true;
                        wordForm.TopMost = true;
                        OpenControls();
                    }
                    // Every ending other than strip 3 realigns the satellite forms.
                    ControlFormMove();
                }
            }
            else
            {
                // The only place the 1500 ms timerExit and, when the network is up, the exit
                // statistics thread are started. timer_Tick closes the app once isExit is set and
                // that thread, if any, has ended.
                if (imageType == 11 && frame == 0)//退出正在播放，并且正播放第一帧动画时
                {
                    // The tip layers are closed on the first exit frame, before the rest of the
                    // strip plays.
                    if (avaterMessForm != null)
                    {
                        avaterMessForm.Dispose();
                        avaterMessForm.Close();
                        avaterMessForm = null;
                    }
                    if (copyImgMessForm != null)
                    {
                        copyImgMessForm.Close();
                        copyImgMessForm.Dispose();
                        copyImgMessForm = null;
                    }
                    // StatisticsManager.AddLog runs on addlogThread only when online. Offline,
                    // timer_Tick waits only for isExit.
                    StatisticsManager statisticsManager = new StatisticsManager();
                    timerExit = new Timer();
                    timerExit.Interval = 1500;
                    timerExit.Tick += new EventHandler(timer_Tick);
                    timerExit.Start();
                    if (Program.isNetwork)
                    {
                        addlogThread = new Thread(new ThreadStart(statisticsManager.AddLog));
                        addlogThread.Name = "addlogThread";
                        addlogThread.IsBackground = true;
                        addlogThread.Start();
                    }
                }
                // Paints and then advances, so frame equals the number of frames already shown.
                CurrentFrameImage();
                frame++;
            }
        }
        /// <summary>
        /// 出图动画播放完毕
        /// </summary>
        private void 出图动画播放完毕()
        {//让图片生成显示之前只显示loding
            // Runs when strip 3 ends. It shows a loading image and, if a result exists, stops the
            // worker and displays it: an offline picture directly, or a server path through
            // picBox.ImageLocation after a 2000 ms reachability check. It then fills the tip
            // layer, plays send strip 9 and shows the copy or avatar tip.
            if (picBox.Image != null)
            {
                picBox.Image.Dispose();
                picBox.Image = null;
            }
            picBox.Image = Properties.Resources.loading;
            if (combinationImage != null || !string.IsNullOrEmpty(combinationPath))
            {//停止合成图片的线程
                // The worker is aborted once any result is present, so a late write cannot replace
                // the picture being shown.
                if (combination_thread != null)
                {
                    combination_thread.Abort();
                    combination_thread = null;
                }
                Bll.Register.SaidTime = System.DateTime.Now.ToString();
                Program.CurrentResultID = sentenceId;
                try
                {
                    if (combinationImage != null)//临时合成
                    {
                        picBox.Image = combinationImage;
                    }
                    else if (!string.IsNullOrEmpty(combinationPath))
                    {
                        if (Common.CheckNetwork(WebServiceUrl.PingIP, 2000))//检查网络有无连接
                            picBox.ImageLocation = combinationPath;//这里有本机联网情况(副本可以复制)
                        else
                            throw new Exception("网络断开");
                    }
                    else
                    {
                        throw new Exception("合成失败");
                    }
                    // picBox.Tag "OK" records that picForm has already been shown with this form
                    // as owner; later results only make it visible.
                    if (picBox.Tag == null || Convert.ToString(picBox.Tag) != "OK")
                        picForm.Show(this);
                    else
                        picForm.Visible = true;
                    picForm.TopMost = true;//图片窗口显示
                }
                catch (Exception ex)
                {
                    // On failure it shows a message, returns to still state 4 without hiding forms
                    // (isEnabled false), and restores the input controls.
                    SettingForm(3, false);
                    Console.WriteLine(ex.Message);
                    if (ex.Message == "网络断开")
                        MessageBox.Show("网络未连接或网速太低,生成图片内容会受限制.\r\n请连接网络以便体验更多.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show("服务器繁忙!重新尝试一下吧!");//因为在另一个线程显示不了，在主线程又是事先显示的 

                    wordForm.Visible = true;//图片加载失败显示文字窗体
                    wordForm.TopMost = true;
                    txtWord.ForeColor = Color.Black;
                    txtWord.Enabled = true;
                    picShuo.Enabled = true;
                    picSearch.Enabled = true;
                    picXiaoRenTou.Enabled = true;
                    if (picSearch.Image != null)
                        picSearch.Image.Dispose();
                    picSearch.Image = Properties.Resources.回车灰色;
                    TxtFocus();
                    Common.logManager.AddLog("出图动画播放完毕", ex.Message);
                    return;
                }
                picBox.Tag = "OK";
                picForm.Size = new Size(150, 150);//2.1千万别删除
                if (messForm == null) MessFormLoad();
                messForm.Location = new Point(Location.X + 380, Location.Y + 250);
                messForm.Visible = true;
                messForm.TopMost = true;
                // While tutorial sentences remain, the next one goes into the text box and the
                // matching suggestion onto the tip layer. After that, tishi or the default phrase
                // is drawn and then cleared.
                if (!(promptCount == -1))
                {
                    txtWord.Text = SystemSetting.Sentence[promptCount - 1];

                    newDetailManager = newDetailManager == null ? new NewDetailManager() : newDetailManager;
                    messForm.SetBits(new Bitmap(newDetailManager.DrawWord(SystemSetting.Suggestion[promptCount - 1], Properties.Resources.提示2)));

                }
                else
                {
                    if (string.IsNullOrEmpty(tishi))
                        tishi = "随意写点什么!";
                    newDetailManager = newDetailManager == null ? new NewDetailManager() : newDetailManager;
                    messForm.SetBits(new Bitmap(newDetailManager.DrawWord(tishi, Properties.Resources.提示2)));
                    tishi = "";
                }
                imageType = 9;
                MainSetting();
                //先初始化一个空值，避免之前滞留的路径被分享
                if (!Program.isNetwork && isNetworkMess)
                {//无网
                    // Offline, the warning appears once for this form. Online, the old watermarked
                    // address is dropped so GetWatermarkPath derives a new one for this picture.
                    isNetworkMess = false;
                    MessageBox.Show("网络未连接或网速太低,生成图片内容会受限制.\r\n请连接网络以便体验更多.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {//有网
                    combPathWatermark = string.Empty;//之前生成的带有水印的图
                }
                // The copy tip shows unless the user turned it off; otherwise the avatar tip is
                // shown if it exists.
                if (string.IsNullOrEmpty(Bll.Register.IsCopyImgMessForm) || Bll.Register.IsCopyImgMessForm.ToLower() == "true")
                {
                    //复制图片提示
                    if (copyImgMessForm == null || copyImgMessForm.IsDisposed)
                    {
                        copyImgMessForm = new TransKuangForm();
                        copyImgMessForm.backImage = Properties.Resources.弹出提示4;
                        copyImgMessForm.StartPosition = FormStartPosition.Manual;
                        copyImgMessForm.Location = new Point(picForm.Location.X - 55, picForm.Location.Y + 90);
                        copyImgMessForm.Size = new Size(111, 51);
                        copyImgMessForm.MaximumSize = new Size(111, 51);
                        copyImgMessForm.MinimumSize = new Size(111, 51);
                        Button button = new Button();
                        button.Name = "btn_closeCopyImgMessForm";
                        button.Size = new Size(14, 14);
                        button.Location = new Point(87, 4);
                        button.Cursor = Cursors.Hand;
                        button.Click += new EventHandler(CopyImgMessFormClose_Click);
                        copyImgMessForm.Controls.Add(button);
                        copyImgMessForm.TopMost = true;
                        copyImgMessForm.Show(picForm);
                        if (txtWord != null)
                        {
                            txtWord.Focus();//2.1
                            txtWord.ImeMode = ImeMode.Hangul;//2.1
                        }
                    }
                    else
                    {
                        copyImgMessForm.TopMost = true;
                        copyImgMessForm.Visible = true;
                    }
                }
                else if (avaterMessForm != null && !avaterMessForm.IsDisposed)
                {
                    avaterMessForm.Visible = true;
                }
                // Input reopens so the next sentence can be sent right away.
                wordForm.Visible = true;//(单击开怀喊话按钮文字窗体可用)
                wordForm.TopMost = true;
                txtWord.ForeColor = Color.Black;
                txtWord.Enabled = true;
                picShuo.Enabled = true;
                picSearch.Enabled = true;
                picXiaoRenTou.Enabled = true;
                if (copyImgMessForm != null && !copyImgMessForm.IsDisposed && !copyImgMessForm.Visible)//显示复制图片提示层
                    copyImgMessForm.Visible = true;
                if (avaterMessForm != null && !avaterMessForm.IsDisposed && !avaterMessForm.Visible)//显示形象提示层
                    avaterMessForm.Visible = true;//(打开发送图片按钮)
                if (picSearch.Image != null)
                    picSearch.Image.Dispose();
                picSearch.Image = Properties.Resources.回车灰色;
                TxtFocus();
            }
            else
            {
                // If there was no result when strip 3 ended, the form returns to still state 4 and
                // the controls reopen.
                SettingForm(3, false);
                OpenControls();
            }
        }
        /// <summary>
        /// 动画播放完毕
        /// </summary>
        private void 开始动画播放完毕()
        {
            // On the first run only, it puts the current tutorial sentence in the text box with
            // isTxtChange off, plays today-prompt strip 17, and builds the tip layer image from
            // Suggestion[0]. The tip layer is shown owned by this form and then hidden, and the
            // text form is shown. Every run then sets isOpen and reopens the controls.
            if (!isOpen)
            {
                if (!(promptCount == -1))
                {
                    isTxtChange = false;
                    txtWord.Text = SystemSetting.Sentence[promptCount - 1];
                    txtWord.SelectAll();
                    imageType = 17;
                    MainSetting();
                }
                if (messForm == null)
                    MessFormLoad();
                messForm.Location = new Point(Location.X + 380, Location.Y + 250);
                if (messForm.backImage != null)
                    messForm.backImage.Dispose();
                newDetailManager = newDetailManager == null ? new NewDetailManager() : newDetailManager;
                messForm.backImage = newDetailManager.DrawWord(SystemSetting.Suggestion[0], Properties.Resources.提示2);//来回切换新手教程内容
                if (!messForm.Visible)
                    messForm.Show(this);
                else
                    messForm.Visible = true;
                messForm.TopMost = true;
                messForm.Visible = false;
                wordForm.BackColor = Color.White;
                picSearch.Visible = true;
                wordForm.Location = new Point(Location.X + 393, Location.Y + 282);
                if (!wordForm.Visible)
                    wordForm.Show(this);
                else
                    wordForm.Visible = true;
                wordForm.TopMost = true;
            }
            isOpen = true;
            OpenControls();//操作框的控件打开可用性
            isTxtChange = true;
        }
        /// <summary>
        /// 等待出图动画播放完毕
        /// </summary>
        private void 等待出图动画播放完毕()
        {
            // At each end of the waiting strip, a result in either field stops the strip and moves
            // on to StopAndStart(false), which plays strip 3.
            if (!string.IsNullOrEmpty(combinationPath) || combinationImage != null)
            {
                timerSpeed.Enabled = false;
                StopAndStart(false);
            }
        }
        /// <summary>
        /// 退出动画播放完毕
        /// </summary>
        private void 退出动画播放完毕()
        {
            // Runs when exit strip 11 ends: it stops the network timer, closes every satellite
            // form and drops the manager and message timers. With isZhuXiao set, the form hides
            // and the login form from Program.loginFormInfo, or a new one, is shown. Otherwise the
            // tray icon is disposed and isExit lets timer_Tick close the application.
            if (notifyIcon1 != null)
                notifyIcon1.Visible = false;
            if (checkNetworkTimer!=null)
            {
                checkNetworkTimer.Dispose();
                checkNetworkTimer = null;
            }
            if (avatarForm != null)
                avatarForm.CloseForm();
            if (avaterMessForm != null)
            {
                avaterMessForm.Close();
                avaterMessForm.Dispose();
                avaterMessForm = null;
            }
            if (copyImgMessForm != null)
            {
                copyImgMessForm.Close();
                copyImgMessForm.Dispose();
                copyImgMessForm = null;
            }
            if (wordForm != null)
            {
                wordForm.Close();
                wordForm.Dispose();
                wordForm = null;
            }
            if (picForm != null)
            {
                picForm.Close();
                picForm.Dispose();
                picForm = null;
            }
            if (avatarForm != null)
            {
                if (avatarForm.controlForm != null)
                {
                    avatarForm.controlForm.Close();
                    avatarForm.controlForm.Dispose();
                    avatarForm.controlForm = null;
                }
                avatarForm.Close();
                avatarForm.Dispose();
                avatarForm = null;
            }
            if (messForm != null)
            {
                messForm.Close();
                messForm.Dispose();
                messForm = null;
            }
            if (timerManager != null)
            {
                timerManager.Stop();
                timerManager = null;
            }
            if (messageTimer != null)
            {
                messageTimer.Stop();
                messageTimer = null;
            }
            if (sysMenuForm != null)
            {
                sysMenuForm.Close();
                sysMenuForm.Dispose();
                sysMenuForm = null;
            }
            if (picMenuForm != null)
            {
                picMenuForm.Close();
                picMenuForm.Dispose();
                picMenuForm = null;
            }
            if (isZhuXiao)
            {
                this.Hide();
                if (notifyIcon1 != null)
                    notifyIcon1.Visible = false;
                LoginForm loginForm = Program.loginFormInfo;
                if (loginForm == null || loginForm.IsDisposed)
                    loginForm = new LoginForm();
                // A missing control form gets an empty Form; an existing one is reloaded through
                // LoadControl before the login form shows.
                if (loginForm.controlForm == null || loginForm.controlForm.IsDisposed)
                    loginForm.controlForm = new Form();
                else
                    loginForm.LoadControl();
                loginForm.Show();
            }
            else
            {
                if (notifyIcon1 != null)
                {
                    notifyIcon1.Dispose();
                    notifyIcon1 = null;
                }
                isExit = true;
            }
        }
        /// <summary>
        /// 等待生成头像动画播放完毕
        /// </summary>
        private void 等待生成头像动画播放完毕()
        {
            // Runs at each end of strip 6. After more than 50 s since
            // Program.StartCombinationTime, it stops the strip, reports the problem, brings back
            // AdjustmentPictureForm (hiding FlashForm) and returns to still state 5.
            if ((DateTime.Now - Program.StartCombinationTime).TotalSeconds > 50)
            {
                timerSpeed.Stop();
                frame = 0;
                frameCount = 0;
                isLoop = false;
                MessageBox.Show("网络未连接或网速过低,制作超时,请重新制作吧!^_^");
                if (Program.DicChildForm != null && Program.DicChildForm.Count > 0 && Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
                {
                    if (Program.DicChildForm.ContainsKey("FlashForm"))//如果主列表中存在相应窗体
                    {
                        FlashForm newAvatarForm = Program.DicChildForm["FlashForm"] as FlashForm;
                        if (newAvatarForm.controlForm != null && !newAvatarForm.controlForm.IsDisposed)
                        {//卸载窗口1
                            newAvatarForm.controlForm.Hide();
                        }
                        newAvatarForm.Hide();
                    }
                    AdjustmentPictureForm adjustmentForm = Program.DicChildForm["AdjustmentPictureForm"] as AdjustmentPictureForm;
                    adjustmentForm.Visible = true;//显示窗口1
                    adjustmentForm.Initial();
                }
                imageType = 5;
                MainSetting();
            }
            else
            {//没有超时
                // Otherwise it reads Program.combPath. "" and "wait!" keep waiting, and the five
                // strings tested below take the failure path with ErrorCach(4) and Initial. Any
                // other value restarts the clock and calls CombinationSuccess, unless FlashForm is
                // already registered.
                if (Program.combPath != "" && Program.combPath != "wait!" && Program.DicChildForm != null && Program.DicChildForm.Count > 0 && Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
                {//如果窗口2存在
                    AdjustmentPictureForm selectForm = Program.DicChildForm["AdjustmentPictureForm"] as AdjustmentPictureForm;
                    if (selectForm != null)
                    {
                        if (Program.combPath == "did no pass!" || Program.combPath == "0000" || Program.combPath == "Error!"||Program.combPath =="4001" || Program.combPath == "404")
                        {
                            timerSpeed.Stop();
                            frame = 0;
                            frameCount = 0;
                            isLoop = false;
                            Program.ErrorCach(4);
                            selectForm.Initial();
                        }
                        else
                        {
                            if (!Program.DicChildForm.ContainsKey("FlashForm"))//如果主列表中不存在相应窗体
                            {
                                Program.StartCombinationTime = DateTime.Now;//开始图片转换
                                selectForm.CombinationSuccess();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 查找并显示动画当前帧
        /// </summary>
        private void CurrentFrameImage()
        {
            // Copies the current frame's slice of FullImage into a new frame-sized bitmap and
            // hands it to SetBits, which disposes it. With FullImage null the frame is blank and
            // fully transparent. Example: frameWidth 200 and frame 3 copy the source rectangle
            // starting at x 600, 200 wide.
            Bitmap bitmap = new Bitmap(frameWidth, frameHeight);
            try
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (FullImage != null)
                        g.DrawImage(FullImage,
                            new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                            new Rectangle(frameWidth * frame, 0, frameWidth, frameHeight),
                            GraphicsUnit.Pixel);
                }
                SetBits(bitmap);//bitmap在其中已经释放过了
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                StatisticsData.CrashData("截取动画某帧[函数:IndexForm_CurrentFrameImage]:", ex.Message);
            }
        }

        private Image FullImage
        {
            // The strip being played. MainSetting and 动画帧播放完毕后 dispose it, and it usually shares
            // its object with img.
            get { return fullImage; }
            set { fullImage = value; }
        }

        private Image fullImage;

        protected override void Dispose(bool disposing)
        {
            // Disposes the container of designer components, then the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexForm));
            this.timerSpeed = new System.Windows.Forms.Timer(this.components);
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.反馈建议ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.官方网站ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.最小化ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.picClose = new System.Windows.Forms.PictureBox();
            this.picXiaoRenTou = new System.Windows.Forms.PictureBox();
            this.picShuo = new System.Windows.Forms.PictureBox();
            this.picQQ = new System.Windows.Forms.PictureBox();
            this.picSina = new System.Windows.Forms.PictureBox();
            this.pic腾讯 = new System.Windows.Forms.PictureBox();
            this.picMsn = new System.Windows.Forms.PictureBox();
            this.picRenRen = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.退出ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picXiaoRenTou)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShuo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQQ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSina)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic腾讯)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMsn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRenRen)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // 帮助ToolStripMenuItem
            // 
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // 反馈建议ToolStripMenuItem
            // 
            this.反馈建议ToolStripMenuItem.Name = "反馈建议ToolStripMenuItem";
            this.反馈建议ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // 官方网站ToolStripMenuItem
            // 
            this.官方网站ToolStripMenuItem.Name = "官方网站ToolStripMenuItem";
            this.官方网站ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // 最小化ToolStripMenuItem
            // 
            this.最小化ToolStripMenuItem.Name = "最小化ToolStripMenuItem";
            this.最小化ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipText = "小人儿说";
            this.notifyIcon1.BalloonTipTitle = "小人儿说";
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "小人儿说";
            this.notifyIcon1.Visible = false;
            // 
            // picClose
            // 
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.Image = global::PCMainForms.Properties.Resources.close;
            this.picClose.Location = new System.Drawing.Point(535, 88);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(18, 18);
            this.picClose.TabIndex = 17;
            this.picClose.TabStop = false;
            this.picClose.Visible = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // picXiaoRenTou
            // 
            this.picXiaoRenTou.BackColor = System.Drawing.Color.Transparent;
            this.picXiaoRenTou.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.picXiaoRenTou.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picXiaoRenTou.Location = new System.Drawing.Point(564, 225);
            this.picXiaoRenTou.Name = "picXiaoRenTou";
            this.picXiaoRenTou.Size = new System.Drawing.Size(34, 31);
            this.picXiaoRenTou.TabIndex = 16;
            this.picXiaoRenTou.TabStop = false;
            this.picXiaoRenTou.Visible = false;
            // 
            // picShuo
            // 
            this.picShuo.BackgroundImage = global::PCMainForms.Properties.Resources.btn_shuo;
            this.picShuo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picShuo.Location = new System.Drawing.Point(565, 275);
            this.picShuo.Name = "picShuo";
            this.picShuo.Size = new System.Drawing.Size(26, 24);
            this.picShuo.TabIndex = 0;
            this.picShuo.TabStop = false;
            this.picShuo.Visible = false;
            this.picShuo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picShuo_MouseDown);
            // 
            // picQQ
            // 
            this.picQQ.BackColor = System.Drawing.Color.Transparent;
            this.picQQ.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.picQQ.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picQQ.Location = new System.Drawing.Point(555, 93);
            this.picQQ.Name = "picQQ";
            this.picQQ.Size = new System.Drawing.Size(19, 19);
            this.picQQ.TabIndex = 16;
            this.picQQ.TabStop = false;
            this.picQQ.Click += new System.EventHandler(this.picQQ_Click);
            // 
            // picSina
            // 
            this.picSina.BackColor = System.Drawing.Color.Transparent;
            this.picSina.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.picSina.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picSina.Location = new System.Drawing.Point(555, 147);
            this.picSina.Name = "picSina";
            this.picSina.Size = new System.Drawing.Size(19, 19);
            this.picSina.TabIndex = 16;
            this.picSina.TabStop = false;
            this.picSina.Click += new System.EventHandler(this.picSina_Click);
            // 
            // pic腾讯
            // 
            this.pic腾讯.BackColor = System.Drawing.Color.Transparent;
            this.pic腾讯.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.pic腾讯.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic腾讯.Location = new System.Drawing.Point(555, 174);
            this.pic腾讯.Name = "pic腾讯";
            this.pic腾讯.Size = new System.Drawing.Size(19, 19);
            this.pic腾讯.TabIndex = 16;
            this.pic腾讯.TabStop = false;
            this.pic腾讯.Click += new System.EventHandler(this.pic腾讯_Click);
            // 
            // picMsn
            // 
            this.picMsn.BackColor = System.Drawing.Color.Transparent;
            this.picMsn.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.picMsn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMsn.Location = new System.Drawing.Point(555, 124);
            this.picMsn.Name = "picMsn";
            this.picMsn.Size = new System.Drawing.Size(19, 19);
            this.picMsn.TabIndex = 16;
            this.picMsn.TabStop = false;
            this.picMsn.Click += new System.EventHandler(this.picMsn_Click);
            // 
            // picRenRen
            // 
            this.picRenRen.BackColor = System.Drawing.Color.Transparent;
            this.picRenRen.BackgroundImage = global::PCMainForms.Properties.Resources.xiaorentou;
            this.picRenRen.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRenRen.Location = new System.Drawing.Point(555, 198);
            this.picRenRen.Name = "picRenRen";
            this.picRenRen.Size = new System.Drawing.Size(19, 19);
            this.picRenRen.TabIndex = 16;
            this.picRenRen.TabStop = false;
            this.picRenRen.Click += new System.EventHandler(this.picRenRen_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.退出ToolStripMenuItem1});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 48);
            // 
            // 退出ToolStripMenuItem1
            // 
            this.退出ToolStripMenuItem1.Name = "退出ToolStripMenuItem1";
            this.退出ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.退出ToolStripMenuItem1.Text = "退出";
            this.退出ToolStripMenuItem1.Click += new System.EventHandler(this.退出ToolStripMenuItem1_Click);
            // 
            // IndexForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 377);
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.picXiaoRenTou);
            this.Controls.Add(this.picMsn);
            this.Controls.Add(this.picSina);
            this.Controls.Add(this.picRenRen);
            this.Controls.Add(this.pic腾讯);
            this.Controls.Add(this.picQQ);
            this.Controls.Add(this.picShuo);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "IndexForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "小人说";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IndexForm_FormClosing);
            this.Load += new System.EventHandler(this.IndexForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IndexForm_KeyDown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.IndexForm_MouseClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IndexForm_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picXiaoRenTou)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShuo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQQ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSina)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic腾讯)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMsn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRenRen)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
