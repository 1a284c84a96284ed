/*
 * Tracks a 0-or-1 state for each control in a group, changed by rules keyed by control and trigger
 * value, and fetches a web page's title and text through a hidden form. ControlGroupStatus keeps
 * one ControlStat per control, in first-registered order, and ControlAction rules whose
 * GroupStatus arrays match those entries by position. SetStatus applies a rule and reports each
 * changed control through StatusChanged. UWeb loads its URL in an invisible WebBrowser. On the
 * first read of DocTitle or DocText, it blocks in a modal dialog until loading ends or a
 * ten-second timer closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace cmntAndCpyrgt
{
    /// <summary>
    /// コントロールの状態を表す構造体
    /// </summary>
    class ControlStat
    {
        public Control control;
        public int status;     //制御状態

        //コンストラクタ
        public ControlStat(Control pControl, int pStatus)
        {
            control = pControl;
            // Only 0 or 1 is stored; -1 and any other value leave status at its default 0.
            if (pStatus != -1)
            {
                if (pStatus == 1 || pStatus == 0)
                {
                    status = pStatus;
                }
            }
        }
        public int Status
        {
            get { return status; }
            set
            {
                // Same rule as the constructor: 0 or 1 replaces the status, while -1 or anything
                // else keeps the current one.
                if (value != -1)
                {
                    if (value == 1 || value == 0)
                    {
                        status = value;
                    }
                }
            }
        }
    }
    public class ControlAction
    {
        public Control control;      //描画対象コントロール
        public int Action;          //描画契機状態
        public int[] GroupStatus; //各コントロールの状態

        //コンストラクタ
        public ControlAction(Control pControl, int pAction, int[] pStatus)
        {
            control = pControl;
            Action = pAction;
            GroupStatus = pStatus;
        }
    }
    /// <summary>
    /// コントロールグループ制御クラス
    ///   変化契機を反映してコントロールを制御する
    /// </summary>
    public class ControlGroupStatus
    {
        //コントロール状態
        private List<ControlStat> ControlStatList;
        //コントロール状態指示
        private List<ControlAction> ControlActionList;

        public delegate void ControlStatusHandler(Control control, int Status);

        public Control control;      //描画対象コントロール
        public int Action;          //描画契機状態
        public int[] GroupStatus; //各コントロールの状態
        public ControlStatusHandler StatusChanged;      //コントロール制御

        //コンストラクタ
        public ControlGroupStatus()
        {
            ControlStatList = new List<ControlStat>();
            ControlActionList = new List<ControlAction>();
        }
        /// <summary>
        /// コントロールグループ状態を指示するデータ
        /// </summary>
        /// <param name="pControl"></param>
        /// <param name="pAction"></param>
        /// <param name="pStatus"></param>
        public void Add(Control pControl, int pAction, int[] pStatus)
        {
            // The rule is always appended, even when one with the same control and trigger exists;
            // SetStatus uses only the first such rule.
            ControlActionList.Add(new ControlAction(pControl, pAction, pStatus));
            // Each control gets one status entry, made at its first registration. The order of
            // first Add calls therefore fixes which control each GroupStatus array position refers
            // to.
            foreach (ControlStat cStat in ControlStatList)
            {
                if (pControl == cStat.control)
                {
                    return;
                }
            }
            //制御対象コントロールの追加(初期:not display)
            ControlStatList.Add(new ControlStat(pControl, 0));
        }
        /// <summary>
        /// コントロールの状態を変更し、コントロールグループの状態を制御する
        /// </summary>
        /// <param name="pControl"></param>
        /// <param name="pAction"></param>
        public void SetStatus(Control pControl, int pAction)
        {
            int i;
            int[] status = null;
            // Takes the first rule added for this control and trigger; with no match, status stays
            // null and the call does nothing.
            foreach (ControlAction caction in ControlActionList)
            {
                if (pControl == caction.control && pAction == caction.Action)
                {
                    status = caction.GroupStatus;
                    break;
                }
            }
            if (status != null)
            {
                int ls = status.Length;
                // A rule whose array length differs from the number of registered controls is
                // ignored entirely, since positions would not line up.
                if (ls != this.ControlStatList.Count)
                {
                    return;     //不一致
                }
                for (i = 0; i < ls; i++)
                {
                    int pre = ControlStatList[i].status;
                    int data = status[i];
                    ControlStat controlStat = ControlStatList[i];
                    // Example: states [0,0] with rule [1,-1] set entry 0 to 1 and keep entry 1 at
                    // 0, so StatusChanged fires once, for the first control only.
                    if (data != -1)
                    {
                        if (data == 1 || data == 0)
                        {
                            controlStat.status = data;
                        }
                    }
                    // Handlers hear only about real changes; writing the same value again raises
                    // nothing.
                    if (ControlStatList[i].status != pre)
                    {
                        if (StatusChanged != null)
                        {
                            StatusChanged(ControlStatList[i].control, ControlStatList[i].status);
                        }
                    }
                }
            }
        }
        public int GetStatus(Control pControl)
        {
            int i = 0;
            // An unregistered control yields 0, the same as a control in state 0.
            foreach (ControlStat cStat in ControlStatList)
            {
                if (pControl == cStat.control)
                {
                    i = cStat.status;
                }
            }
            return i;
        }
    }

    //*************************************
    public class UWeb : System.Windows.Forms.Form
    {
        //*************************************
        //コンストラクタ
        public UWeb(String Url)
        {
            // ret turns true only when construction finishes, so the finally block disposes the
            // form only when an exception escaped.
            bool ret = false;
            try
            {
                webBrowser = new System.Windows.Forms.WebBrowser();
                webBrowser.Url = new System.Uri(Url);
                webBrowser.Visible = false;

                webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
                webBrowser.DocumentTitleChanged += new EventHandler(webBrowser_DocumentTitleChanged);

                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Minimized;
                this.ShowInTaskbar = false;

                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(this.timer_Tick);
                // At 10000 ms, if neither browser event has closed the dialog, timer_Tick closes
                // it, and the fields keep whatever they hold, empty strings at first.
                timer.Interval = 10000;

                Available = false;
                title = "";
                text = "";

                ret = true;
            }
            finally
            {
                if (!ret)
                {
                    base.Dispose(true);
                }
            }
        }

        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.Timer timer;
        private Boolean Available;

        private String title;
        private String text;

        /// <summary>
        /// Must be set before the first DocTitle or DocText read. When true, the first title change
        /// stores the title and ends loading, so text may stay empty.
        /// </summary>
        public Boolean TitleOnly;
        //*************************************
        /// <summary>
        ///  タイマーハンドラ
        /// </summary>
        private void timer_Tick(System.Object sender, System.EventArgs e)
        {
            Close();
        }
        //*************************************
        public String DocTitle
        {
            get
            {
                GetDocument();
                return title;
            }
        }
        public String DocText
        {
            get
            {
                GetDocument();
                return text;
            }
        }
        //*************************************
        private void GetDocument()
        {
            // Available turns true after the first dialog whatever its outcome, so a timed-out
            // load is never retried and later reads return the stored values.
            if (Available != true)
            {
                // The timer runs only while ShowDialog blocks; Close from a browser event or from
                // the timer ends the dialog and returns here.
                timer.Enabled = true;
                ShowDialog();
                timer.Enabled = false;
                Available = true;
            }
        }
        //************************************
        //WebBrowserイベントハンドラ
        //************************************
        private void webBrowser_DocumentCompleted(System.Object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            DocumentCompleted();
        }

        private void webBrowser_DocumentTitleChanged(object sender, System.EventArgs e)
        {
            if (TitleOnly == true)
            {
                title = webBrowser.DocumentTitle;
                Close();
            }
        }

        //************************************
        //取得処理
        private void DocumentCompleted()
        {
            // Both values are taken before Close, so they are ready when ShowDialog returns in
            // GetDocument.
            title = webBrowser.DocumentTitle;
            text = webBrowser.DocumentText;
            Close();
        }
        //************************************
        /// <summary>
        ///  リソースを解放する
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Timer and browser are owned by this form and released here; base disposal
                    // runs even if one of them throws.
                    timer.Dispose();
                    webBrowser.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

}
