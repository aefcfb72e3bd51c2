using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DravoVanSoftware.Common.Data.Fitness;
using DravoVanSoftware.Common.Visuals;

namespace DravoVanSoftware.SportTracks.Sharing.TwitterPlugin
{
  /// <summary>
  /// Lets the user edit the tweet for the selected activities before it is sent. The text starts
  /// from the single or multiple template of the settings with its fields filled in; "Add:" inserts
  /// any field's text at the caret. Send is possible while the text is not empty and fits
  /// TwitterService.MaxTweetLength; the count left is shown below the text.
  /// </summary>
  internal class SendTweetDialog : Form
  {
    #region Template tokens
    private const string TimeToken = "{TIME}";
    private const string CategoryToken = "{TYPE}";
    private const string DistanceToken = "{DIST}";
    #endregion

    private LogbookConfigurationSettings settings;
    private IList<IActivity> selectedActivities = new List<IActivity>();
    private ActivityFieldText fieldText;
    private ITheme theme;

    private DravoVanSoftware.Common.Visuals.TextBox tweetTextBox;
    private System.Windows.Forms.Label addLabel;
    private FlowLayoutPanel fieldsPanel;
    private System.Windows.Forms.Label countLabel;
    private DravoVanSoftware.Common.Visuals.Button sendButton;
    private DravoVanSoftware.Common.Visuals.Button cancelButton;

    public SendTweetDialog()
    {
      InitializeComponent();
      Text = ResourceLookup.SendTweetDialog_Title;
      addLabel.Text = ResourceLookup.SendTweetDialog_addLabel_Text;
      sendButton.Text = CommonResources.Text.ActionShare;
      cancelButton.Text = CommonResources.Text.ActionCancel;
      tweetTextBox.TextChanged += new EventHandler(OnTweetTextChanged);
      sendButton.Click += new EventHandler(OnButtonClick);
      cancelButton.Click += new EventHandler(OnButtonClick);
      AddFieldLink(ActivityFieldText.FieldType.Distance, CommonResources.Text.LabelDistance);
      AddFieldLink(ActivityFieldText.FieldType.Time, CommonResources.Text.LabelTime);
      AddFieldLink(ActivityFieldText.FieldType.Category, CommonResources.Text.LabelCategory);
      AddFieldLink(ActivityFieldText.FieldType.AveragePaceSpeed, CommonResources.Text.LabelPaceOrSpeed);
      AddFieldLink(ActivityFieldText.FieldType.Location, CommonResources.Text.LabelLocation);
      AddFieldLink(ActivityFieldText.FieldType.TotalCalories, CommonResources.Text.LabelCalories);
      AddFieldLink(ActivityFieldText.FieldType.DateRange, CommonResources.Text.LabelDate);
      AddFieldLink(ActivityFieldText.FieldType.NumActivities, CommonResources.Text.LabelNumActivities);
      UpdateCount();
    }

    public void SetConfigurationSettings(LogbookConfigurationSettings settings)
    {
      this.settings = settings;
      FillText();
    }

    public void ThemeChanged(ITheme theme)
    {
      this.theme = theme;
      BackColor = theme.Control;
      addLabel.ForeColor = theme.ControlText;
      tweetTextBox.ThemeChanged(theme);
      UpdateCount();
    }

    /// <summary>
    /// The activities the tweet is about; the text is filled again from the template.
    /// </summary>
    public IList<IActivity> SelectedActivities
    {
      set
      {
        selectedActivities = value ?? new List<IActivity>();
        fieldText = new ActivityFieldText(selectedActivities);
        FillText();
      }
    }

    /// <summary>
    /// The text as edited, without the postfix.
    /// </summary>
    internal string MessageText
    {
      get { return tweetTextBox.Text; }
      set { tweetTextBox.Text = value; }
    }

    /// <summary>
    /// What to send: the edited text with TwitterService.TweetPostfix after it; "" when the text is
    /// empty.
    /// </summary>
    public string TweetText
    {
      get
      {
        string text = tweetTextBox.Text.Trim();
        if (text.Length == 0)
          return "";
        return text + TwitterService.TweetPostfix;
      }
    }

    /// <summary>
    /// Replaces the template's {TIME}, {TYPE} and {DIST} with the activities' total time, category
    /// and total distance.
    /// </summary>
    internal static string FillTemplate(string template, ActivityFieldText fields)
    {
      if (template == null)
        return "";
      return template
        .Replace(TimeToken, fields.GetFieldText(ActivityFieldText.FieldType.Time))
        .Replace(CategoryToken, fields.GetFieldText(ActivityFieldText.FieldType.Category))
        .Replace(DistanceToken, fields.GetFieldText(ActivityFieldText.FieldType.Distance));
    }

    /// <summary>
    /// Whether a text can be sent: not empty and within TwitterService.MaxTweetLength.
    /// </summary>
    internal static bool CanSend(string text)
    {
      int length = text.Trim().Length;
      return length > 0 && length <= TwitterService.MaxTweetLength;
    }

    private void FillText()
    {
      if (settings == null || fieldText == null)
        return;
      string template = selectedActivities.Count > 1 ? settings.DefaultTweetTemplateMultiple : settings.DefaultTweetTemplateSingle;
      tweetTextBox.Text = FillTemplate(template, fieldText);
      UpdateCount();
    }

    private void AddFieldLink(ActivityFieldText.FieldType type, string label)
    {
      LinkLabel link = new LinkLabel();
      link.AutoSize = true;
      link.Text = label;
      link.Tag = type;
      link.LinkClicked += new LinkLabelLinkClickedEventHandler(OnFieldLinkClicked);
      fieldsPanel.Controls.Add(link);
    }

    private void UpdateCount()
    {
      int left = TwitterService.MaxTweetLength - tweetTextBox.Text.Trim().Length;
      countLabel.Text = left.ToString();
      countLabel.ForeColor = left < 0 ? Color.Red : (theme != null ? theme.ControlText : SystemColors.ControlText);
      sendButton.Enabled = CanSend(tweetTextBox.Text);
    }

    #region Event handlers
    private void OnTweetTextChanged(object sender, EventArgs e)
    {
      UpdateCount();
    }

    /// <summary>
    /// The theme's buttons do not close the form themselves.
    /// </summary>
    private void OnButtonClick(object sender, EventArgs e)
    {
      DravoVanSoftware.Common.Visuals.Button button = (DravoVanSoftware.Common.Visuals.Button)sender;
      if (button.Enabled)
        DialogResult = button.DialogResult;
    }

    private void OnFieldLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (fieldText == null)
        return;
      string text = fieldText.GetFieldText((ActivityFieldText.FieldType)((LinkLabel)sender).Tag);
      int start = tweetTextBox.SelectionStart;
      if (start > 0 && !char.IsWhiteSpace(tweetTextBox.Text[start - 1]))
        text = " " + text;
      tweetTextBox.SelectedText = text;
      tweetTextBox.Focus();
    }
    #endregion

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.tweetTextBox = new DravoVanSoftware.Common.Visuals.TextBox();
      this.addLabel = new System.Windows.Forms.Label();
      this.fieldsPanel = new FlowLayoutPanel();
      this.countLabel = new System.Windows.Forms.Label();
      this.sendButton = new DravoVanSoftware.Common.Visuals.Button();
      this.cancelButton = new DravoVanSoftware.Common.Visuals.Button();
      this.SuspendLayout();
      //
      // tweetTextBox
      //
      this.tweetTextBox.Multiline = true;
      this.tweetTextBox.Location = new Point(8, 8);
      this.tweetTextBox.Size = new Size(424, 84);
      this.tweetTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      //
      // addLabel
      //
      this.addLabel.AutoSize = true;
      this.addLabel.Location = new Point(8, 102);
      this.addLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      //
      // fieldsPanel
      //
      this.fieldsPanel.Location = new Point(48, 98);
      this.fieldsPanel.Size = new Size(384, 44);
      this.fieldsPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      //
      // countLabel
      //
      this.countLabel.AutoSize = true;
      this.countLabel.Location = new Point(8, 156);
      this.countLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      //
      // sendButton
      //
      this.sendButton.Location = new Point(264, 150);
      this.sendButton.Size = new Size(80, 24);
      this.sendButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.sendButton.DialogResult = DialogResult.OK;
      //
      // cancelButton
      //
      this.cancelButton.Location = new Point(352, 150);
      this.cancelButton.Size = new Size(80, 24);
      this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      //
      // SendTweetDialog
      //
      this.AcceptButton = this.sendButton;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new Size(440, 182);
      this.Controls.Add(this.tweetTextBox);
      this.Controls.Add(this.addLabel);
      this.Controls.Add(this.fieldsPanel);
      this.Controls.Add(this.countLabel);
      this.Controls.Add(this.sendButton);
      this.Controls.Add(this.cancelButton);
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
