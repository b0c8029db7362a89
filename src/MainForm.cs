/*
 * Shows the store's fields in a property grid beside its two plan pictures, with a row of buttons
 * that each run one store job and then show the plans again; a grid edit shows them again too.
 * Closing the window deletes the temporary plan files.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SchemaMaker
{
	/// <summary>
	/// The add-in's window: the settings and document fields of the store in a property grid, the
	/// two plans, and a button for each job.
	/// </summary>
	public class MainForm : Form
	{
		DataStore store;
		private PropertyGrid pgStore;
		private PictureBox pbPlan1;
		private PictureBox pbPlan2;
		private FlowLayoutPanel pnButtons;

		public MainForm(MainClass main)
		{
			// Set before InitializeComponent, which binds the grid and every button's delegate to
			// this store.
			store = main.store;
			InitializeComponent();
			if (store.iSlocked())
				Text += " (демо-режим)";
			ShowPlans();
		}

		/// <summary>
		/// Draw disposes the previous bitmaps, so the pictures are set again after every redraw.
		/// </summary>
		void ShowPlans()
		{
			pbPlan1.Image = store.planimage1;
			pbPlan2.Image = store.planimage2;
			pgStore.Refresh();
		}

		void AddButton(string text, Action action)
		{
			Button b = new Button();
			b.AutoSize = true;
			b.Text = text;
			b.Click += delegate { action(); ShowPlans(); };
			pnButtons.Controls.Add(b);
		}

		string ChooseFile(string filter, string current)
		{
			using (OpenFileDialog d = new OpenFileDialog()) {
				d.Filter = filter;
				// Cancelling keeps the current path.
				return d.ShowDialog() == DialogResult.OK ? d.FileName : current;
			}
		}

		/// <summary>
		/// Deletes the plan files that PlanMaker.Draw left, passing over any that can't be deleted.
		/// </summary>
		void DeleteTempFiles(object sender, FormClosedEventArgs e)
		{
			// Files whose deletion throws stay in the list.
			MainClass.tempfiles.RemoveAll(delegate(string file) {
				try {
					File.Delete(file);
					return true;
				} catch (Exception) {
					return false;
				}
			});
		}

		private void InitializeComponent()
		{
			pgStore = new PropertyGrid();
			pbPlan1 = new PictureBox();
			pbPlan2 = new PictureBox();
			pnButtons = new FlowLayoutPanel();
			SuspendLayout();
			// 
			// pgStore
			// 
			pgStore.Dock = DockStyle.Left;
			pgStore.Width = 320;
			pgStore.SelectedObject = store;
			pgStore.PropertyValueChanged += delegate { ShowPlans(); };
			// 
			// pbPlan1, pbPlan2
			// 
			pbPlan1.Dock = DockStyle.Left;
			pbPlan1.Width = 400;
			pbPlan1.SizeMode = PictureBoxSizeMode.Zoom;
			pbPlan2.Dock = DockStyle.Fill;
			pbPlan2.SizeMode = PictureBoxSizeMode.Zoom;
			// 
			// pnButtons
			// 
			pnButtons.Dock = DockStyle.Bottom;
			pnButtons.AutoSize = true;
			AddButton("Сохранить настройки", store.SaveParams);
			AddButton("Перерисовать", store.RefreshPlans);
			AddButton("План 1 +", delegate { store.maker1.ZoomIn(); });
			AddButton("План 1 -", delegate { store.maker1.ZoomOut(); });
			AddButton("План 2 +", delegate { store.maker2.ZoomIn(); });
			AddButton("План 2 -", delegate { store.maker2.ZoomOut(); });
			AddButton("Слой кварталов = активный", delegate {
				store.kvartal_layer = MainClass.app.ActiveProjectView.ActiveLayerView.Layer.ID; });
			AddButton("Слой зон = активный", delegate {
				store.tz_layer = MainClass.app.ActiveProjectView.ActiveLayerView.Layer.ID; });
			AddButton("Скан...", delegate { store.PDFName = ChooseFile("PDF файлы|*.pdf", store.PDFName); });
			AddButton("Шаблон...", delegate { store.TemplateName = ChooseFile("DOCX файлы|*.docx", store.TemplateName); });
			AddButton("Разбить на листы", store.MakeRazbivka);
			AddButton("Удалить листы", store.DeleteRazbivka);
			AddButton("Документ Word", store.MakeDocument);
			AddButton("XML", store.MakeXML);
			// 
			// MainForm
			// 
			ClientSize = new System.Drawing.Size(1200, 600);
			Controls.Add(pbPlan2);
			Controls.Add(pbPlan1);
			Controls.Add(pgStore);
			Controls.Add(pnButtons);
			Name = "MainForm";
			Text = "Схема расположения участков";
			FormClosed += DeleteTempFiles;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
