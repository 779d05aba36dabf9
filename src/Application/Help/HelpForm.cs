using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Data;
using System.Drawing;
using System.IO;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.Common.ConfigAddIns;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.UI;
using Torrimex.Navsuite.Applications.Common;
using ButtonState = Torrimex.Navsuite.Common.UI.ButtonState;


namespace Torrimex.Navsuite.Applications.Help
{
	/// <summary>
	/// Help pane that shows the operation manual XML as a numbered contents grid beside a rich-text
	/// topic view. It also shows diagnostic and NMEA rows in the same grid.
	/// </summary>
	public sealed class HelpPaneForm : PaneBaseControl
	{
		private NavRichTextEditBox richTextBox1;
		private NavScrollButtons textScrollButtons;
		private NavLabel textLabel;
		private NavGrid helpGrid;
		private NavPanel helpPanel;
		private NavScrollButtons gridScrollButtons;
		private NavLabel gridLabel;

		private XPathDocument _helpDoc;
		private XPathNavigator _helpNavigator;
		private string _currentTopic = string.Empty;
		private ArrayList _currentRows;

		private RTBPage _currentPage;
		private RTBPage _LoadingPage;
        private String _imagePathBase;
		private Size _LastSize = Size.Empty;

		#region Windows.Form.Designer generated code

		private void InitializeComponent()
		{
			this.richTextBox1 = new Torrimex.Navsuite.Common.UI.NavRichTextEditBox();
			this.textLabel = new Torrimex.Navsuite.Common.UI.NavLabel();
			this.textScrollButtons = new Torrimex.Navsuite.Common.UI.NavScrollButtons();
			this.helpGrid = new Torrimex.Navsuite.Common.UI.NavGrid();
			this.gridLabel = new Torrimex.Navsuite.Common.UI.NavLabel();
			this.gridScrollButtons = new Torrimex.Navsuite.Common.UI.NavScrollButtons();
			this.helpPanel = new Torrimex.Navsuite.Common.UI.NavPanel();
			this.pnlPane.SuspendLayout();
			this.helpPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlPane
			// 
			this.pnlPane.Controls.Add(this.helpGrid);
			this.pnlPane.Controls.Add(this.helpPanel);
			this.pnlPane.Controls.Add(this.gridLabel);
			this.pnlPane.Controls.Add(this.textLabel);
			this.pnlPane.Controls.Add(this.textScrollButtons);
			this.pnlPane.Controls.Add(this.gridScrollButtons);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderRight, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderTop, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderBottom, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlBorderLeft, 0);
			this.pnlPane.Controls.SetChildIndex(this.helpPanel, 0);
			this.pnlPane.Controls.SetChildIndex(this.helpGrid, 0);
			this.pnlPane.Controls.SetChildIndex(this.gridLabel, 0);
			this.pnlPane.Controls.SetChildIndex(this.gridScrollButtons, 0);
			this.pnlPane.Controls.SetChildIndex(this.textLabel, 0);
			this.pnlPane.Controls.SetChildIndex(this.textScrollButtons, 0);
			this.pnlPane.Controls.SetChildIndex(this.pnlMenus, 0);
			// 
			// richTextBox1
			// 
			this.helpPanel.Controls.Add(this.richTextBox1);
			this.helpPanel.Controls.SetChildIndex(this.richTextBox1, 0);
			this.helpPanel.BackColor = Color.White;
			this.richTextBox1.ForeColor = Color.Black;
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.TabIndex = 10;
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.richTextBox1.BackColor = Color.BlanchedAlmond;
			this.richTextBox1.SelectionIndent = 10;
			this.richTextBox1.Font = new Font("Tahoma", 12, FontStyle.Regular);

			// 
			// Help
			// 
			this.Name = "HelpPaneForm";
			this._HelpProvider.SetShowHelp(this, false);
			this.helpPanel.ResumeLayout(false);
			this.pnlPane.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public HelpPaneForm()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.gridScrollButtons.ButtonClicked += new Torrimex.Navsuite.Common.UI.NavScrollButtonClickedDelegate(gridScrollButtons_ButtonClicked);
			this.textScrollButtons.ButtonClicked += new Torrimex.Navsuite.Common.UI.NavScrollButtonClickedDelegate(textScrollButtons_ButtonClicked);

			this.helpGrid.Initialise(1, 45);
			this.helpGrid.RowSelected += new GridRowClickedEventHandler(helpGrid_RowSelected);
			
			ProductCode product = AppSettingsHelper.Product;

			string filepath;

			if (product == ProductCode.GB40)
			{
				filepath = LT.GetLanguageSpecificFilePath("Lornevia GB40 Operation Manual_{0}.xml", DataDirectoryHelper.ManualsPath);
			}
			else
			{
				filepath = LT.GetLanguageSpecificFilePath("Cyvofen 8000i Operation Manual_{0}.xml", DataDirectoryHelper.ManualsPath);
			}

            // Without the manual file the pane is left empty. No loading page, document or root
            // rows are built.
            if (!File.Exists(filepath))
            {
                return;
            }

			
			// The loading page is built before any topic is shown, because GetRootBook below calls
			// GetTopic, which renders it.
			_LoadingPage = new RTBPage();
			ArrayList loadList = new ArrayList(1);
			RTBTextSegment segment = new RTBTextSegment("Loading...", "92");
			loadList.Add(segment);
			RTBElement element = new RTBElement(ElementType.TEXT, loadList, null, null, "4");
			this._LoadingPage.AddParagraph(element);


			_helpDoc = new XPathDocument(filepath);
			_helpNavigator = _helpDoc.CreateNavigator();

            _imagePathBase = AppSettingsHelper.ImageResourceBasePath;

            GetRootBook();

		}

		public void LaunchRadarDiagnostics()
		{
			_helpNavigator.MoveToRoot();
			GetRootBook();		
		}

		public void LaunchSounderDiagnostics()
		{
			PopulateSounderData();
			this.gridLabel.Text = LT.Get("Sounder Diagnostics");
			MultiButton btn = this.ApplicationMenu.GetButton("SounderPanel", "btnSounderScroll");
			// The scroll button is disabled when all rows fit in the grid.
			if (this.helpGrid.GridIsScrollable())
			{
				btn.State = ButtonState.Off;
			}
			else
			{
				btn.State = ButtonState.Disabled;
			}
		}

		public void LaunchNMEAData()
		{
			PopulateNMEAData();
			this.gridLabel.Text = LT.Get("NMEA Data");
			MultiButton btn = this.ApplicationMenu.GetButton("NMEAPanel", "btnNMEAScroll");
			if (this.helpGrid.GridIsScrollable())
			{
				btn.State = ButtonState.Off;
			}
			else
			{
				btn.State = ButtonState.Disabled;
			}
		}

		private void PopulateRadarData()
		{
			this.helpGrid.DeleteAllRows();
			for (int i = 0; i < 15; i++)
			{
				// Fills 15 fixed rows, using the index as each row's code.
				this.helpGrid.AddRow(i.ToString(), "Key", "Value");
			}
			this.helpGrid.ScrollToTop();
		}

		private void PopulateSounderData()
		{
            
			this.helpGrid.DeleteAllRows();
			for (int i = 0; i < 15; i++)
			{
				this.helpGrid.AddRow(i.ToString(), "Key", "Value");
			}
			this.helpGrid.ScrollToTop();
		}

		private void PopulateNMEAData()
		{
			this.helpGrid.DeleteAllRows();
			for (int i = 0; i < 15; i++)
			{
				this.helpGrid.AddRow(i.ToString(), "Key" + i.ToString(), "Value" + i.ToString());
			}
			this.helpGrid.ScrollToTop();
		}

		public void ReturnFromRadarDiagnostics()
		{
			GetRootBook();
		}

		public void ReturnFromSounderDiagnostics()
		{
			GetRootBook();
		}

		public void ReturnFromNMEAData()
		{
			GetRootBook();
		}

		public void RefreshRadarData()
		{
			PopulateRadarData();
		}

		public void RefreshSounderData()
		{
			PopulateSounderData();
		}

		public void RefreshNMEAData()
		{
			PopulateNMEAData();
		}

		public void ScrollGrid(int newTopRow)
		{
			helpGrid.ScrollToRowIndex(newTopRow);
		}

		public void DoScroll()
		{
		}


		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			bool isGridEnabled = true;
			int topicPaneHeightRatio = 5;

			if (_currentTheme != null)
			{
				Size resolution = _currentTheme.CurrentScreenResolution;

				// The grid is hidden when the pane is narrower than 80% of the screen width. On an
				// 800 by 480 screen that is below 640 pixels.
				if (this.AvailableRegion.Width < (int)(resolution.Width * 0.8f))
				{
					isGridEnabled = false;
				}
				// Shorter panes get twice the text height ratio, so more scroll travel is
				// available for the same topic.
				if (this.AvailableRegion.Height < (int)(resolution.Height * 0.9f))
				{
					topicPaneHeightRatio = 10;
				}

				if (this.gridLabel != null
					&& this.helpGrid != null
					&& this.richTextBox1 != null)
				{
					// set the visibility of the grid stuff.
					this.gridLabel.Visible = isGridEnabled;
					this.helpGrid.Visible = isGridEnabled;
					this.gridScrollButtons.Visible = isGridEnabled;

					if (isGridEnabled)
					{
						this.gridLabel.Location = this.AvailableRegion.Location;
						this.gridLabel.Size = new Size((int)(AvailableRegion.Width * 0.5f) - _currentTheme.GetDimension(ThemeDimension.Margin), (int)(AvailableRegion.Height * 0.1f));

						this.gridScrollButtons.Location = new Point(gridLabel.Right, AvailableRegion.Top);
						this.gridScrollButtons.Size = new Size(_currentTheme.GetDimension(ThemeDimension.Margin), AvailableRegion.Height);

						this.helpGrid.Location = new Point(this.gridLabel.Left, this.gridLabel.Bottom);
						this.helpGrid.Size = new Size(gridLabel.Width, AvailableRegion.Height - gridLabel.Height);

						this.textLabel.Location = new Point(this.gridScrollButtons.Right, this.gridScrollButtons.Top);
						// The text column takes what remains after the grid and both scroll
						// strips. With width 1000 and margin 40, the grid is 460 wide and the text
						// label is 1000 - 80 - 460 = 460.
						this.textLabel.Size = new Size(AvailableRegion.Width - 2 * _currentTheme.GetDimension(ThemeDimension.Margin) - helpGrid.Width, (int)(AvailableRegion.Height * 0.1f));
						
						this.helpPanel.Location = new Point(this.textLabel.Left, this.textLabel.Bottom);
						this.helpPanel.Size = new Size(textLabel.Width, AvailableRegion.Height - textLabel.Height);

						this.richTextBox1.Location = new Point(0, 0);
						// The text box is made several times taller than its panel and has no
						// scroll bars; scrolling works by moving its Top into negative values, so
						// the height ratio sets how much of a topic can be reached.
						this.richTextBox1.Size = new Size(helpPanel.Width, helpPanel.Height * topicPaneHeightRatio);

						this.textScrollButtons.Location = new Point(this.textLabel.Right, this.textLabel.Top);
						this.textScrollButtons.Size = new Size(_currentTheme.GetDimension(ThemeDimension.Margin), AvailableRegion.Height);
					}
					else
					{
						this.textLabel.Location = AvailableRegion.Location;
						this.textLabel.Size = new Size(AvailableRegion.Width - _currentTheme.GetDimension(ThemeDimension.Margin), (int)(AvailableRegion.Height * 0.1f));

						this.helpPanel.Location = new Point(this.textLabel.Left, this.textLabel.Bottom);
						this.helpPanel.Size = new Size(textLabel.Width, AvailableRegion.Height - textLabel.Height);

						this.richTextBox1.Location = new Point(0, 0);
						this.richTextBox1.Size = new Size(helpPanel.Width, helpPanel.Height * topicPaneHeightRatio);

						this.textScrollButtons.Location = new Point(AvailableRegion.Right - _currentTheme.GetDimension(ThemeDimension.Margin), this.textLabel.Top);
						this.textScrollButtons.Size = new Size(_currentTheme.GetDimension(ThemeDimension.Margin), AvailableRegion.Height);
					}

					// Rebuilds from the cached page only after a topic has been rendered and the
					// pane size has really changed. This avoids querying the XML again.
					if (this._currentTopic != null && this._currentTopic != string.Empty && this._LastSize != Size.Empty)
					{
						// This test indicates that we have rendered a help page yet, so we need to see about updating this (that happens on a resize)
						if (this._LastSize != this.AvailableRegion.Size
							&& this._currentPage != null)
						{
							string text = _currentPage.GenerateRichText(this.richTextBox1);
							this.richTextBox1.Rtf = text;
						}
					}

					
					this._LastSize = this.AvailableRegion.Size;
				}
			}
		}

		protected override void RefreshTheme()
		{
			base.RefreshTheme();
			// Guards against a call before the child controls exist.
			if (this.helpGrid != null
				&& this.gridLabel != null)
			{
				this.helpGrid.CurrentTheme = _currentTheme;
				this.gridLabel.BackColor = _currentTheme.GetColor("PageTitleBackColor");
				this.gridLabel.ForeColor = _currentTheme.GetColor("PageTitleForeColor");
				this.gridLabel.Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, 0);
				this.textLabel.BackColor = _currentTheme.GetColor("PageTitleBackColor");
				this.textLabel.ForeColor = _currentTheme.GetColor("PageTitleForeColor");
				this.textLabel.Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, 0);
				this.gridScrollButtons.CurrentTheme = _currentTheme;
				this.textScrollButtons.CurrentTheme = _currentTheme;
				// Layout is redone because the new theme can change the margin dimension used for
				// sizes.
				this.OnResize(System.EventArgs.Empty);
			}
		}


		// this method sets up the book at the top level
		private void GetRootBook()
		{
			this.gridLabel.Text = LT.Get("Welcome To The 8000i");
			this.textLabel.Text = string.Empty;
			this.richTextBox1.Text = string.Empty;
			// The topic is cleared first so the GetTopic call at the end is not skipped as a
			// reselection of the same key.
			this._currentTopic = string.Empty;

			if(this.helpGrid.Rows != null)
				this._currentRows = (ArrayList)this.helpGrid.Rows.Clone();

			this.helpGrid.DeleteAllRows();
			int count=1;

			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Book/ContentsNodes/Node/@id");
			if (iter.Count > 0)
			{
				while (iter.MoveNext())
				{
					string title = GetTopicTitle(iter.Current.Value);
					if (title != null && title != string.Empty)
					{
						// Row text is "number<tab>title". helpGrid_RowSelected splits on the tab
						// to build child numbers, so this layout must be kept.
						helpGrid.AddRow(iter.Current.Value, count.ToString() + "\t" + title);
						count++;
					}
					else
					{
						// Entries with no topic heading are kept only if they match a glossary
						// key, and then get a "Glossary" label. All others are skipped without
						// advancing count, so the numbering stays contiguous.
						XPathNodeIterator titleiter = _helpNavigator.Select("/AuthorIT/Objects/Glossary/Object/Key[. = " + iter.Current.Value + "]");
						if (titleiter.Count > 0)
						{
							helpGrid.AddRow(iter.Current.Value, count.ToString() + "\tGlossary");
							count++;
						}
					}
				}
			}
			this.helpGrid.ScrollToTop();

			if (this.ApplicationMenu != null)
			{
				this.ApplicationMenu.GetButton("MainPanel", "btnMoveUpLevel").State = ButtonState.Disabled;
				this.ApplicationMenu.GetButton("MainPanel", "btnPreviousTopic").State = ButtonState.Disabled;
			}

			GetTopic("9816");

		}

		// this method acquires the titles of the topics that the next level would have using the linkID
		private void LoadTitles(string key)
		{
			_helpNavigator.MoveToRoot();
			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Book/Object/Key[. = " + key + "]/parent::*/parent::*/PrintTitle");
			if (iter.Count > 0)
			{
				while (iter.MoveNext())
				{
					helpGrid.AddRow(key, iter.Current.Value);
				}
			}
		}

		private void helpGrid_RowSelected(object sender, GridRowSelectedEventArgs e)
		{
			if (e.NumRowsSelected > 0)
			{
				String rowText = this.helpGrid.GetCellText(e.SelectedRowIndex,0);
				// The number prefix of the chosen row becomes the parent part of its children's
				// numbers. Selecting "3<tab>..." lists "3.1", "3.2", and selecting "3.2" then
				// lists "3.2.1".
				String rowNumber = rowText.Split('\t')[0];
				this.ApplicationMenu.GetButton("MainPanel", "btnMoveUpLevel").State = ButtonState.Off;
				this.ApplicationMenu.GetButton("MainPanel", "btnPreviousTopic").State = ButtonState.Off;


				String key = e.SelectedRowCode;
				_helpNavigator.MoveToRoot();
				// Keys are inserted unquoted, so the predicate compares as a number and only
				// numeric keys match. The same holds for every query built from a key in this
				// class.
				XPathNodeIterator iterator = _helpNavigator.Select("/AuthorIT/Objects/Book/Object/Key[. = " + key + "]");
				// A book key lists the book's contents. Any other key is shown as a topic, and its
				// child nodes are listed if it has any.
				if (iterator.MoveNext())
				{
					this.gridLabel.Text = GetBookTitle(key);
					iterator = iterator.Current.Select("./parent::*/parent::*/ContentsNodes/Node/@id");
					if (iterator.Count > 0)
					{
                        
						//save state to rows 
						if(this.helpGrid.Rows!=null)
							this._currentRows = (ArrayList)helpGrid.Rows.Clone();
						
						this.helpGrid.DeleteAllRows();

						int count=1;
						while (iterator.MoveNext())
						{
                            this.helpGrid.AddRow(iterator.Current.Value, rowNumber + "." + count.ToString() + "\t" + GetTopicTitle(iterator.Current.Value)); 
							count++;
						}
						this.helpGrid.ScrollToTop();
					}
				}
				else
				{
					GetTopic(key);
					
					_helpNavigator.MoveToRoot();
					iterator = _helpNavigator.Select("//Node[@id = " + key + "]");
					if (iterator.MoveNext())
					{
						iterator = iterator.Current.Select("./ChildNodes/Node/@id");
						if (iterator.Count > 0)
						{
							this.gridLabel.Text = this.textLabel.Text;
                            if (this.helpGrid.Rows != null)
                                this._currentRows = (ArrayList)this.helpGrid.Rows.Clone();

							this.helpGrid.DeleteAllRows();
							int count = 1;
							while (iterator.MoveNext())
							{
                                this.helpGrid.AddRow(iterator.Current.Value, rowNumber + "." + count.ToString() + "\t" + GetTopicTitle(iterator.Current.Value));
								count++;
							}
							this.helpGrid.ScrollToTop();
						}
					}
				}
			}
		}


		private string GetTopicTitle(string key)
		{
			_helpNavigator.MoveToRoot();
			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Topic/Object/Key[. = " + key + "]/parent::*/parent::*/Headings/All");
			if (iter.MoveNext())
				return iter.Current.Value;
			else
				return string.Empty;
		}

		private string GetLinkTitle(string key)
		{
			_helpNavigator.MoveToRoot();
			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Hyperlink/Object/Key[. = " + key + "]/parent::*/Description");
			if (iter.MoveNext())
				return iter.Current.Value;
			else
				return string.Empty;
		}

		private string GetBookTitle(string key)
		{
			_helpNavigator.MoveToRoot();
			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Book/Object/Key[. = " + key + "]/parent::*/parent::*/PrintTitle");
			if (iter.MoveNext())
				return iter.Current.Value;
			else
				return string.Empty;
		}

		private string GetGlossaryTitle(string key)
		{
			_helpNavigator.MoveToRoot();
			XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/Glossary/Object/Key[. = " + key + "]/parent::*/Description");
			if (iter.MoveNext())
				return iter.Current.Value;
			else
				return string.Empty;
		}

		private void GetTopic(string key)
		{
			//if you have reselected a topic, do not redraw it
			if (key == this._currentTopic)
			{
				return;
			}
			this.textLabel.Text = this.GetTopicTitle(key);
			this.richTextBox1.Clear();
			//Show intermediary loading text
			this.richTextBox1.Rtf = this._LoadingPage.GenerateRichText(this.richTextBox1);
			// Lets the loading text paint before the slow XML walk. Other queued input can also
			// run here, before _currentTopic is updated at the end.
			System.Windows.Forms.Application.DoEvents();
			
			RTBPage page = new RTBPage();
			RTBElement element;
			string cs = string.Empty;
			ElementType type = ElementType.TEXT;
			Image image = null;
			ArrayList segments = new ArrayList();
			RTBTable table = null;

			// A new topic always starts scrolled to the top.
			this.richTextBox1.Top = 0;

			_helpNavigator.MoveToRoot();
			XPathNodeIterator returnIt;
			
			XPathNodeIterator textIter = _helpNavigator.Select("/AuthorIT/Objects/Topic/Object/Key[. = " + key + "]/parent::*/parent::*/Text/child::*");
			while (textIter.MoveNext())
			{
				// Element state is reset on each pass so an image, table or style cannot carry
				// into the next element.
				type = ElementType.TEXT;
				image = null;
				segments = new ArrayList();
				table = null;
				cs = string.Empty;
				XPathNodeIterator subtextIter;

				switch (textIter.Current.Name)
				{
					//this tag is a paragraph
					case "p":
						// A paragraph holding an fref is treated only as an image; its text is not
						// added.
						returnIt = textIter.Current.Select("./fref/@id");
						if (returnIt.MoveNext())
						{
							image = this.GetImage(returnIt.Current.Value);
							type = ElementType.IMAGE;
						}
						else
						{
							type = ElementType.TEXT;
							returnIt = textIter.Current.Select("./@id");
							if (returnIt.MoveNext())
								cs = returnIt.Current.Value;

							returnIt = textIter.Current.Select("./descendant-or-self::text()");

							string tempString = string.Empty;
							string tempCS = string.Empty;
							//iterate over just the text mixed with other elements
							while (returnIt.MoveNext())
							{
								tempString = string.Empty;
								tempCS = string.Empty;

								// Text inside a cs element takes the value of that element's first
								// attribute as its style.
								subtextIter = returnIt.Current.Select("./parent::cs");
								if (subtextIter.MoveNext() && subtextIter.Current.MoveToFirstAttribute())
								{
									tempCS = subtextIter.Current.Value;
								}


								tempString = returnIt.Current.Value;
								XPathNodeIterator hrefIter = returnIt.Current.Select("./parent::href");
								string title = string.Empty;
								// Link text gets the hyperlink description appended, for example
								// `Setup (See section "Alarms") `.
								if (hrefIter.MoveNext() && hrefIter.Current.MoveToFirstAttribute())
									title = @" (See section """ + GetLinkTitle(hrefIter.Current.Value) + @""") ";

								if (title != string.Empty)
									tempString += title;
								
								RTBTextSegment segment = new RTBTextSegment(tempString, tempCS);
								segments.Add(segment);
							}

						}
						break;
					//this element is a table
					case "table":

						table = new RTBTable();
						type = ElementType.TABLE;
						subtextIter = textIter.Current.Select("./tr");

						//iterate over the table rows
						while (subtextIter.MoveNext())
						{
							RTBTableRow row = new RTBTableRow();
							XPathNodeIterator innerIter = subtextIter.Current.Select("./td");
							//iterate over the columns of each row
							while (innerIter.MoveNext())
							{
								XPathNodeIterator paragraphIter = innerIter.Current.Select("./p");

								string tempID = string.Empty;
								XPathNodeIterator imageIdIter = paragraphIter.Current.Select("./p/fref/@id");
								if (imageIdIter.MoveNext())
									tempID = imageIdIter.Current.Value;

								row.Add(new RTBCell(paragraphIter.Current.Value, this.GetImage(tempID)));
							}

							table.Rows.Add(row);
						}
						break;
					default:
						break;
				}

				// Tags other than p and table still add an empty text element.
				element = new RTBElement(type, segments, image, table, cs);
				page.AddParagraph(element);
			}
			this.richTextBox1.Rtf = page.GenerateRichText(this.richTextBox1);
			// The page is cached so OnResize can re-render it without re-reading the XML.
			this._currentPage = page;
			this._currentTopic = key;
		}

		private int GetSelectedRTFInsertionIndex(string richtext)
		{
			int firstval = richtext.Length;
			bool OK = false;
			while(OK == false)
			{
				firstval = richtext.LastIndexOf(@"\",firstval-1);

				if(richtext[firstval-1]=='\\'||richtext[firstval+1]=='\\')
				{
					OK = false;
				}
				else
				{
					OK = true;
				}
			}
			return richtext.IndexOf(" ", firstval);
		}

        private System.Drawing.Image GetImage(String key)
        {
            // Table cells without an image pass an empty key and get null.
            if (key == String.Empty)
                return null;
            _helpNavigator.MoveToRoot();
            XPathNodeIterator iter = _helpNavigator.Select("/AuthorIT/Objects/File/Object/ID[. = " + key + "]/parent::*/parent::*/PrintFilename");
            if (iter.MoveNext())
            {
                // The resource name is the base path, ".HelpImages." and the lowercased file name.
                String imageString = _imagePathBase + ".HelpImages." + iter.Current.Value.ToLower();
                System.Drawing.Image image = ImageLoader.IL.GetBitmap(imageString);
                if (image != null) 
                {
                    // Images are scaled to at most 90% of the box width, then to at most 75% of
                    // the panel height, keeping aspect. An 800 by 600 image in a 500 wide box
                    // becomes 450 by 337; with a 400 high panel it then becomes 400 by 300.
                    if (image.Width > (int)(richTextBox1.Width * 0.9f) )
                    {
                        float aspectRatio = (float)image.Height / image.Width;
                        int width = (int)(richTextBox1.Width * 0.9f);
                        int height = (int)(width * aspectRatio);
                        image = new System.Drawing.Bitmap(image, width, height);
                    }

                    if (image.Height > (int)(helpPanel.Height * 0.75f))
                    {

                        float aspectRatio = (float)image.Height / image.Width;

                        int height = (int)(helpPanel.Height * 0.75f);
                        int width = (int)(height / aspectRatio);
                        image = new System.Drawing.Bitmap(image, width, height);
                    }

                    return image;
                }
            }
            return null;
        }

		//this handles pane scroll button clicks
		private void textScrollButtons_ButtonClicked(object sender, NavScrollButtonClickedEventArgs e)
		{
			int temp;
			switch (e.Button)
			{
				case NavScrollButton.Up:
					this.richTextBox1.Top = 0;
					break;
				case NavScrollButton.PageUp:
					// Top stays between helpPanel.Height - richTextBox1.Height and 0. With a panel
					// 200 high and a box 1000 high, Top ranges from -800 to 0, and PageUp from
					// -150 clamps to 0.
					temp = this.richTextBox1.Top + this.helpPanel.Height;

					if (temp < 0)
						this.richTextBox1.Top = temp;
					else
						this.richTextBox1.Top = 0;

					break;
				case NavScrollButton.One:
					temp = this.richTextBox1.Top + this.helpPanel.Height / 10;

					if (temp < 0)
						this.richTextBox1.Top = temp;
					else
						this.richTextBox1.Top = 0;
					break;
				case NavScrollButton.MoveDown:
					temp = this.richTextBox1.Top - this.helpPanel.Height / 10;

					// Downward moves clamp at the last reachable offset. From Top -700 with a 200
					// panel, PageDown gives -900, which is past 800 and so becomes -800.
					if (temp * -1 < this.richTextBox1.Height - this.helpPanel.Height)
						this.richTextBox1.Top = temp;
					else
						this.richTextBox1.Top = this.helpPanel.Height - this.richTextBox1.Height;
					break;
				case NavScrollButton.PageDown:
					temp = this.richTextBox1.Top - this.helpPanel.Height;

					if (temp * -1 < this.richTextBox1.Height - this.helpPanel.Height)
						this.richTextBox1.Top = temp;
					else
						this.richTextBox1.Top = this.helpPanel.Height - this.richTextBox1.Height;
					break;
				case NavScrollButton.Down:
					this.richTextBox1.Top = this.helpPanel.Height - this.richTextBox1.Height;
					break;
			}

		}


		//this handles grid scroll button clicks
		private void gridScrollButtons_ButtonClicked(object sender, NavScrollButtonClickedEventArgs e)
		{
			switch (e.Button)
			{
				case NavScrollButton.Up:
					this.helpGrid.ScrollToTop();
					break;
				case NavScrollButton.PageUp:
					this.helpGrid.ScrollPage(ScrollDirection.Up);
					break;
				case NavScrollButton.One:
					this.helpGrid.Scroll(ScrollDirection.Up, 1); //single scroll up
					break;
				case NavScrollButton.MoveDown:
					this.helpGrid.Scroll(ScrollDirection.Down, 1); //single scroll down
					break;
				case NavScrollButton.PageDown:
					this.helpGrid.ScrollPage(ScrollDirection.Down);
					break;
				case NavScrollButton.Down:
					this.helpGrid.ScrollToBottom();
					break;
			}
		}

		public void MoveToPreviousLevel()
		{
            // Assumes the grid has at least one row; Rows[0] on an empty grid throws.
            string key = ((NavGridRow)this.helpGrid.Rows[0]).Code;

			//uses the first node in current node set to find its parent
            GetPreviousLevel(key);
		}



		public void MoveToPreviousTopic()
		{
			if (this.helpGrid.RowCount > 0)
			{
				// navigate through our row history if there is some
				int count = -1;

				string[] codes = this.helpGrid.SelectedRowCodes();

				if (codes != null && codes.Length > 0)
				{
					int index = 0;
					foreach (NavGridRow row in this.helpGrid.Rows)
					{
						if (codes[0] == row.Code)
							break;
						index++;
					}
					// Previous row is the selected row's index minus one. Selecting the first row
					// gives -1, which falls through to the previous level.
					index--;
					count = index;

					if (count >= this.helpGrid.RowCount)
						count = -1;
				}

				if (count > -1)
				{
					this.helpGrid.ScrollToRowIndex(count);
					this.helpGrid.SetRowSelected(count, true, true);
				}
				//otherwise travel to the previous level
				else
				{
					// The key is read before GetPreviousLevel rebuilds the grid, so the parent
					// lookup uses the level being left.
					string key = ((NavGridRow)this.helpGrid.Rows[0]).Code;
					GetPreviousLevel(key);

					_helpNavigator.MoveToRoot();
					// A node's parent is either ChildNodes, so the chapter id is one level up, or
					// the book's contents list, so the book key is used. The result is reselected
					// only if it appears in the rebuilt root rows.
					XPathNodeIterator nodeIter = _helpNavigator.Select("//Node[@id=" + key + "]/parent::*");

					if (nodeIter.MoveNext())
					{

						//either this node is a chapter
						if (nodeIter.Current.Name == "ChildNodes")
						{
							nodeIter = nodeIter.Current.Select("./parent::*/@id");

							if (nodeIter.MoveNext())
								key = nodeIter.Current.Value;
						}
						// or its a topic
						else
						{
							nodeIter = nodeIter.Current.Select("./parent::*/Object/Key");

							if (nodeIter.MoveNext())
								key = nodeIter.Current.Value;
						}

						// check current visible rows to see if the node exists
						for (int i = 0; i < this.helpGrid.RowCount; i++)
						{
							if (key == ((NavGridRow)this.helpGrid.Rows[i]).Code)
							{
								this.helpGrid.SetRowSelected(i, true, false);
								GetTopic(key);
								return;
							}
						}
					}

				}
			}
		}

		public void MoveToNextTopic()
		{
			if (this.helpGrid.RowCount > 0)
			{
				this.ApplicationMenu.GetButton("MainPanel", "btnMoveUpLevel").State = ButtonState.Off;
				this.ApplicationMenu.GetButton("MainPanel", "btnPreviousTopic").State = ButtonState.Off;

				// navigate through our row history if there is some
				int count = -1;

				string[] codes = this.helpGrid.SelectedRowCodes();

				// With nothing selected, the first row is selected.
				if (codes == null || codes.Length == 0)
				{
					count = 0;
				}
				else
				{
					int index = 0;
					foreach (NavGridRow row in this.helpGrid.Rows)
					{
						if (codes[0] == row.Code)
							break;
						index++;
					}
					// Next row is the selected row's index plus one. Past the last row, or with a
					// selected code not in the grid, count becomes -1 and the next node is loaded
					// from the last row's code.
					index++;
					count = index;

					if (count >= this.helpGrid.RowCount)
						count = -1;
				}

				if (count > -1)
				{
					this.helpGrid.ScrollToRowIndex(count);
					this.helpGrid.SetRowSelected(count, true, true);
				}
				//otherwise travel to the next node
				else
				{
                    
					string key = ((NavGridRow)this.helpGrid.Rows[this.helpGrid.RowCount-1]).Code;
					GetNextNode(key);
				}
			}
		}

		//this method moves back to the root book
		private void GetPreviousLevel(string key)
		{
			// The key is not used; this always returns to the root book.
			GetRootBook();
		}

		//move to the next topic in the current title path - (up a level and down node)
		private void GetNextNode(string key)
		{
			_helpNavigator.MoveToRoot();
			// Starting from a node, moves to the parent node's next sibling and relists that
			// sibling's level with it selected. At the end of a list it either moves to the next
			// root entry or climbs one level and tries again.
			XPathNodeIterator iter = _helpNavigator.Select("//Node[@id=" + key + "]/parent::*/parent::*/@id");

			string pathKey = string.Empty;
			if (iter.MoveNext())
			{
				pathKey = iter.Current.Value;
				iter = iter.Current.Select("./parent::*/following-sibling::*/@id");
				if (iter.MoveNext())
				{
					pathKey = iter.Current.Value;
					iter = iter.Current.Select("./parent::*/parent::*/Node/@id");
					// correctly selected a new topic
					if (iter.Count > 0)
					{
						this.helpGrid.DeleteAllRows();
						int count = 0, selector=0;
						while (iter.MoveNext())
						{
							this.helpGrid.AddRow(iter.Current.Value, GetTopicTitle(iter.Current.Value));

							if (iter.Current.Value == pathKey)
								selector = count;

							count++;
						}

						this.helpGrid.ScrollToRowIndex(selector);
						this.helpGrid.SetRowSelected(selector, true, true);
					}
				}
				else
				{
					// we are at the end of the node list and need to go to the next chapter and its first node
					iter = iter.Current.Select("./parent::*/parent::*");

					if (iter.MoveNext())
					{
						// the current nodeset is a topic list
						if (iter.Current.Name == "ContentsNodes")
						{

                            

							string nextKey = string.Empty;
							iter = iter.Current.Select("./parent::*/Object/Key");
							if (iter.MoveNext())
							{
								nextKey = iter.Current.Value;

								_helpNavigator.MoveToRoot();
								iter = _helpNavigator.Select("//Node[@id=" + nextKey + "]");
								if (iter.MoveNext())
								{
									iter = iter.Current.Select("./following-sibling::*/@id");
									if (iter.MoveNext())
									{
										nextKey = iter.Current.Value;

                                        // The root rows are rebuilt before searching, so nextKey
                                        // is matched against the top-level list.
                                        GetRootBook();
                                        
                                        for (int i = 0; i < this.helpGrid.Rows.Count; i++)
                                        {
                                            if (nextKey == ((NavGridRow)this.helpGrid.Rows[i]).Code)
                                            {
                                                this.helpGrid.ScrollToRowIndex(i);
                                                this.helpGrid.SetRowSelected(i, true, true);
                                                break;
                                            }
                                        }
									}

								}
							}
						}
						else if (iter.Current.Name == "ChildNodes")
						{
							// Recursion climbs one level per call using the parent id, and ends
							// when a sibling is found or no parent with an id remains.
							GetNextNode(pathKey);
						}
					}
				}
			}
		}

        protected override void SetFocusableControls()
        {
            // While dialogs are open, focus handling is left to the base class; otherwise a 2D
            // policy spans the pane and its menu.
            if (this.HasOpenDialogs)
            {
                base.SetFocusableControls();
            }
            else
            {
                this._PaneFocusManager.SetPolicy(new FocusPolicy2D());
                this._PaneFocusManager.SetFocusableControls(true, this, this._ApplicationMenu);
                this._ApplicationMenu.InitFocus();
            }
        }

		#region PaneMode
		protected override UIMode PaneMode
		{
			get
			{
				return UIMode.FULL;
			}
		}
		#endregion
	}
}
