/*
 * Hosts the amplifier editor: a canvas where processor and parameter controls are dropped from
 * menu labels, dragged (optionally snapped to a grid), selected, chained together and deleted,
 * plus saving and loading of the whole design. SetAmplifier places one input and one output
 * control per amplifier chain and then replays any statuses stored by InitStatuses. LoadStatuses
 * rebuilds a design in three passes: controls first, then chains that look those controls up by
 * Id, then main parameters that look up parameters gathered in the first pass. Controls and links
 * subscribe to the shared Unselect event, so SelectDrawer can clear every highlight before
 * selecting one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Levfier.GUI.EditorControls;
using Levfier.Proccessors;
using System.Windows.Threading;
using Levfier.GUI.Status;
using Levfier.GUI.MenuLabels;
using Levfier.FileIO;
using Levfier.GUI.EditorControls.IO;
using Levfier.Proccessors.Parameters;
using Levfier.GUI.EditorControls.Chains;
using Levfier.GUI.EditorControls.Gain;
using Levfier.GUI.EditorControls.Parameters;
using Levfier.GUI.EditorControls.Exceptions;
namespace Levfier.GUI
{
	///<summary>
	///MainWindow.xaml の相互作用ロジック
	///</summary>
	public partial class MainWindow : UserControl
	{
		private static readonly int InputControlXOffset = 24;//Input/Outputの
		private static readonly int OutputControlXOffset = 528;//タブ同士のX,Y間隔
		/// <summary>
		/// Vertical distance between successive input (or output) controls; the i-th one sits at Y
		/// = 72 * i + 24, so Input0 is at Y 24 and Input1 at Y 96.
		/// </summary>
		private static readonly int IOControlY = 72;
		private static readonly int IOControlYOffset = 24;
		/// <summary>
		/// Snap step used by SetPointGridNearAxis when the grid button is checked.
		/// </summary>
		private static readonly int GridSize = 24;
		private static readonly string SubstituteControlName = SymmetricGainControl.ControlName;
		#region Properties
		/// <summary>
		/// Set by SetAmplifier; InitStatuses uses null here to mean the input and output controls
		/// do not exist yet, so loading must wait.
		/// </summary>
		public Amplifier Amp
		{
			get;
			private set;
		}

		/// <summary>
		/// Every editor control and link added to the canvas subscribes here, and
		/// DeleteDrawerObject unsubscribes removed ones; raising it clears all selection highlights
		/// at once.
		/// </summary>
		private event UnselectedEventHandler Unselect;

		/// <summary>
		/// Mouse position relative to the pressed control, subtracted during moves so the control
		/// keeps its grip point instead of jumping its corner to the cursor.
		/// </summary>
		private Point dragOffset;
		/// <summary>
		/// True only between a non-chain-mode mouse down on a control and the matching mouse up;
		/// MouseMove ignores motion otherwise.
		/// </summary>
		private bool dragFlag;
		/// <summary>
		/// Source control picked by mouse down in chain mode; cleared after a connection attempt or
		/// a self-connection.
		/// </summary>
		private EditorControl upperControl;
		private ProccessorControl lowerControl;
		/// <summary>
		/// The one currently selected control or link, or null; Delete button and Delete key act on
		/// it.
		/// </summary>
		private IDrawable selectedObject;
		/// <summary>
		/// Statuses waiting to be loaded once SetAmplifier has created the input and output
		/// controls they may chain to.
		/// </summary>
		private IEnumerable<ControlStatus> initStatuses;
		#endregion Properties

		#region Public Methods
		public MainWindow()
		{
			// The menu stack panels come from the XAML, so they must exist before InitMenuItems
			// fills them; LoadStatuses later reads those same panels to map saved names to
			// factories.
			InitializeComponent();
			InitMenuItems();
		}
		public IEnumerable<IStatusCreatable> GetStatusCreaters()
		{
			// Every canvas child must implement IStatusCreatable, because Cast throws
			// InvalidCastException otherwise. The main parameters go with them, as in SaveMenu_Click.
			return ampEditCanvas.Children.Cast<IStatusCreatable>()
				.Concat(this.mainParameterStack.mainParameterStack.Children.Cast<IStatusCreatable>());
		}
		public void InitStatuses(IEnumerable<ControlStatus> statuses)
		{
			// Kept even when loaded immediately, so a later SetAmplifier call reloads the same
			// statuses after rebuilding the inputs and outputs.
			this.initStatuses = statuses;
			if(this.Amp != null)
			{
				// Replaces the current design, as LoadMenu_Click does.
				this.DeleteAllControlFromCanvas();
				this.LoadStatuses(this.initStatuses);
			}
		}
		public void LoadStatuses(IEnumerable<ControlStatus> statuses)
		{
			// Maps menu label text to its factory; a saved EditorControlStatus.Name must equal
			// this text to recreate the control.
			IDictionary<string, IEditorControlCreatable> menu = new Dictionary<string, IEditorControlCreatable>();
			// Loaded controls by saved Id, used by the chain pass; Add throws ArgumentException if
			// two statuses share an Id.
			IDictionary<string, EditorControl> controls = new Dictionary<string, EditorControl>();
			// Parameters by Id, filled in the first pass and read by the main-parameter pass,
			// which is why that pass must come last.
			IDictionary<string,ProccessParameter> parameters = new Dictionary<string,ProccessParameter>();
			List<IEditorControlCreatable> creatables = new List<IEditorControlCreatable>();
			//プロセッサメニュー登録
			creatables.AddRange(this.gainStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.clipperStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.filterStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.paramStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.arithmeticStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.eqStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.noiseStack.Children.Cast<IEditorControlCreatable>());
			creatables.AddRange(this.measuringStack.Children.Cast<IEditorControlCreatable>());
			foreach(IEditorControlCreatable creatable in creatables)
			{
				// Duplicate label texts across stacks would throw here, since Dictionary.Add
				// rejects repeated keys.
				menu.Add(((Label)creatable).Content.ToString(),creatable);
			}
			//プロセッサ
			foreach(ControlStatus status in statuses)
			{
				EditorControlStatus editorControlStatus = status as EditorControlStatus;
				if(editorControlStatus != null)
				{
					bool isFake = false;
					EditorControl control;
					if(menu.ContainsKey(editorControlStatus.Name))
					{
						control = menu[editorControlStatus.Name].CreateEditorControl();
					}
					else
					{
						// Placeholder for an unknown processor name; it keeps the saved Id and
						// position so chains that name it can still be resolved, but its
						// parameters are not loaded.
						control = new EditorControls.etc.FakeControl();
						isFake = true;
						System.Windows.MessageBox.Show("プロセッサ" + editorControlStatus.Name + "が見つかりませんでした。このアンプファイルは違うバージョンで作られた可能性があります。",
							"ファイル読込みエラー", System.Windows.MessageBoxButton.OK, MessageBoxImage.Stop);
					}
					control.Id = editorControlStatus.Id;
					this.SetDragEventHundler(control);
					control.Position = editorControlStatus.Position;
					this.ampEditCanvas.Children.Add(control);
					// Update runs after Position is set and the control is on the canvas, so the
					// control is drawn at its saved place.
					control.Update();
					controls.Add(editorControlStatus.Id, control);
					//プロセッサのパラメータ
					ProccessorControl proccessControl = control as ProccessorControl;
					if(proccessControl != null && (!isFake))
					{
						// A missing parameter status only shows a message: the parameters of this
						// control are skipped and loading of the remaining statuses continues.
						try
						{
							IEnumerable<ProccessParameter> processParameters = proccessControl.LoadParameterStatus(editorControlStatus.ParameterStatuses);
							foreach(ProccessParameter param in processParameters)
							{
								// Parameters without an Id cannot be targeted by a
								// MainParameterStatus, so they are not recorded.
								if(param != null && param.Id != null)
								{
									parameters.Add(param.Id, param);
								}
							}
						}
						catch(NotFoundParameterStatusException ex)
						{
							System.Windows.MessageBox.Show(ex.Message + "\nこのアンプファイルは違うバージョンで作られた可能性があります。", "ファイル読込みエラー",
								System.Windows.MessageBoxButton.OK, MessageBoxImage.Stop);
						}
					}
				}
			}
			//プロセッサコントロール間のチェーン
			foreach(ControlStatus status in statuses)
			{
				ChainControlStatus chainStatus = status as ChainControlStatus;
				if(chainStatus != null)
				{
					// dynamic lets ConnectEditorControls pick its overload from the run-time types
					// of upper and lower, so a ParameterControl source gets a
					// ParameterChainControl and a ProccessorControl source gets a
					// BufferChainControl.
					dynamic upper;
					// Any Id containing "Input" is treated as an input control on the canvas
					// rather than a loaded control; SetAmplifier names them Input0, Input1 and so
					// on.
					if(chainStatus.UpperId.Contains("Input"))
					{
						var input = this.GetEditorControlFromCanvas(chainStatus.UpperId).FirstOrDefault();
						if(input == null)
						{
							// Falls back to Input1 when the saved input is not present; First
							// throws InvalidOperationException if no control has that Id either.
							input = this.GetEditorControlFromCanvas("Input1").First();
						}
						upper = input;
					}
					else
					{
						// Throws KeyNotFoundException when the chain names an Id not created in
						// the first pass.
						upper = controls[chainStatus.UpperId];
					}
					dynamic lower;
					if(chainStatus.LowerId.Contains("Output"))
					{
						var output = this.GetEditorControlFromCanvas(chainStatus.LowerId).FirstOrDefault();
						if(output == null)
						{
							// Same fallback as for inputs, using Output1.
							output = this.GetEditorControlFromCanvas("Output1").First();
						}
						lower = output;
					}
					else
					{
						lower = controls[chainStatus.LowerId];
					}
					this.ConnectEditorControls(upper, lower);
				}

			}
			//メインパラのロード
			this.mainParameterStack.mainParameterStack.Children.Clear();
			foreach (ControlStatus status in statuses)
			{
				MainParameterStatus mainStatus = status as MainParameterStatus;
				if(mainStatus != null)
				{
					if(parameters.ContainsKey(mainStatus.TargetId))
					{
						var param = parameters[mainStatus.TargetId];
						this.mainParameterStack.LoadStatus(param, mainStatus);
					}
				}
			}

		}
		public void SetAmplifier(Amplifier amplifier)
		{
			// Amp is set at once, while the controls below are only created when the dispatcher
			// runs the queued action.
			this.Amp = amplifier;
			//入出力
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Input Ids are zero-based, so two chains give Input0 and Input1, stacked at Y 24
				// and 96.
				for(int i = 0; i < amplifier.InputChains.Length; i++)
				{
					EditorControl input = new InputControl(amplifier.InputChains[i]);
					input.Id = "Input" + i;
					this.SetDragEventHundler(input);
					ampEditCanvas.Children.Add(input);
					input.Position = new Point(InputControlXOffset, IOControlY * i + IOControlYOffset);
					input.Update();
				}
				for (int i = 0; i < amplifier.OutputChains.Length; i++)
				{
					EditorControl output = new OutputControl(amplifier.OutputChains[i]);
					output.Id = "Output" + i;
					this.SetDragEventHundler(output);
					ampEditCanvas.Children.Add(output);
					output.Position = new Point(OutputControlXOffset, IOControlY * i + IOControlYOffset);
					output.Update();
				}
				// Statuses given earlier are loaded only now, after the inputs and outputs they
				// may chain to are on the canvas.
				if(this.initStatuses != null)
				{
					this.LoadStatuses(this.initStatuses);
				}
			}));
		}
		#endregion Public Methods

		#region Private Methods
		private void InitMenuItems()
		{
			// Each label text becomes the key that saved files use to find this control again;
			// changing a ControlName makes older files load it as a placeholder.
			this.RegisterMenuItemToStackPanel<SymmetricGainControl>(gainStack, SymmetricGainControl.ControlName);
			this.RegisterMenuItemToStackPanel<ASymmetricGainControl>(gainStack, ASymmetricGainControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Test.TestControl>(gainStack, EditorControls.Test.TestControl.ControlName);

			this.RegisterMenuItemToStackPanel<EditorControls.Clippers.HardClipperControl>(clipperStack, EditorControls.Clippers.HardClipperControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Clippers.MiddleClipperControl>(clipperStack, EditorControls.Clippers.MiddleClipperControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Clippers.SoftClipperControl>(clipperStack, EditorControls.Clippers.SoftClipperControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Tubes.OriginalTubeControl>(clipperStack, EditorControls.Tubes.OriginalTubeControl.ControlName);

			this.RegisterMenuItemToStackPanel<EditorControls.Filters.LowPassFIRControl>(filterStack, EditorControls.Filters.LowPassFIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.HighPassFIRControl>(filterStack, EditorControls.Filters.HighPassFIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.LowPassIIRControl>(filterStack, EditorControls.Filters.LowPassIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.HighPassIIRControl>(filterStack, EditorControls.Filters.HighPassIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.BandPassIIRControl>(filterStack, EditorControls.Filters.BandPassIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.BandStopIIRControl>(filterStack, EditorControls.Filters.BandStopIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.LowShelfIIRControl>(filterStack, EditorControls.Filters.LowShelfIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.HighShelfIIRControl>(filterStack, EditorControls.Filters.HighShelfIIRControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.Filters.PeakIIRControl>(filterStack, EditorControls.Filters.PeakIIRControl.ControlName);

			this.RegisterMenuItemToStackPanel< EditorControls.ArithmeticLogicUnits.AdderControl>(arithmeticStack,
				EditorControls.ArithmeticLogicUnits.AdderControl.ControlName);

			this.RegisterMenuItemToStackPanel<EditorControls.EQs.ThreeBandEQControl>(eqStack, EditorControls.EQs.ThreeBandEQControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.EQs.TenBandEQControl>(eqStack, EditorControls.EQs.TenBandEQControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.EQs.ThirtyBandEQControl>(eqStack, EditorControls.EQs.ThirtyBandEQControl.ControlName);

			this.RegisterMenuItemToStackPanel<EditorControls.NoiseRedution.SpectralSubtractionControl>(noiseStack, EditorControls.NoiseRedution.SpectralSubtractionControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.NoiseRedution.SpectralGateControl>(noiseStack, EditorControls.NoiseRedution.SpectralGateControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.NoiseRedution.SlantSpectralSubtractionControl>(noiseStack, EditorControls.NoiseRedution.SlantSpectralSubtractionControl.ControlName);
			this.RegisterMenuItemToStackPanel<EditorControls.NoiseRedution.LearningSpectralSubtractionControl>(noiseStack, EditorControls.NoiseRedution.LearningSpectralSubtractionControl.ControlName);
		
			this.RegisterMenuItemToStackPanel<EditorControls.Measuring.SpectrumAnalyzerControl>(measuringStack, EditorControls.Measuring.SpectrumAnalyzerControl.ControlName);

			// Parameter controls are listed in paramStack; LoadStatuses reads that stack along
			// with the processor stacks.
			this.RegisterMenuItemToStackPanel<SpinBoxControl>(paramStack, SpinBoxControl.ControlName);

		}

		/// <summary>
		/// Adds one draggable menu label to a stack panel and hooks its mouse down to start the
		/// drag that Canvas_Drop completes.
		/// </summary>
		private void RegisterMenuItemToStackPanel<T>(System.Windows.Controls.Panel target, string labelName)
			where T : EditorControl, new()
		{
			EditorMenuLabel<T> label = new EditorMenuLabel<T>(labelName);
			label.FontSize = 12;
			label.Height = 20;
			label.Padding = new Thickness(20, 0, 0, 0);
			target.Children.Add(label);
			label.MouseLeftButtonDown += this.Label_MouseDown;
		}

		private void Label_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if(e.LeftButton == MouseButtonState.Pressed)
			{
				Label label = sender as Label;
				// The label itself is the payload, stored under the IEditorControlCreatable type
				// key that Canvas_Drop reads back and uses as the factory.
				DataObject data = new DataObject(typeof(IEditorControlCreatable), label);
				DragDrop.DoDragDrop(label, data, DragDropEffects.Move);
			}
			this.SetChainMode(false);//チェーンで選んでいたparamがメニューから出てくるのでキャンセル
		}

		/// <summary>
		/// Creates a new control from the dropped menu label, centred on the drop point; for a 48
		/// by 48 control dropped at (100,100) the corner goes to (76,76), and with the grid on it
		/// snaps to (72,72).
		/// </summary>
		private void Canvas_Drop(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(IEditorControlCreatable)))
			{
				Canvas control = sender as Canvas;
				// The key being present means the payload came from a menu label, which
				// Canvas_Drop treats as the factory.
				IEditorControlCreatable dragableControl = e.Data.GetData(typeof(IEditorControlCreatable)) as IEditorControlCreatable;
				EditorControl editor = dragableControl.CreateEditorControl();
				this.SetDragEventHundler(editor);
				var position = e.GetPosition(control);
				position.X -= editor.Width / 2;
				position.Y -= editor.Height / 2;
				if(this.gridButton.IsChecked.Value)
				{
					this.SetPointGridNearAxis(ref position);
				}
				editor.Position = position;
				control.Children.Add(editor);
				editor.Update();
			}
		}

		/// <summary>
		/// Every control on the canvas needs these handlers for dragging, chaining and selection,
		/// including the ones restored by LoadStatuses and SetAmplifier.
		/// </summary>
		private void SetDragEventHundler(EditorControl element)
		{
			element.MouseLeftButtonDown += this.EditorControl_MouseLeftButtonDown;
			element.MouseLeftButtonUp += this.EditorControl_MouseLeftButtonUp;
			element.MouseMove += EditorControl_MouseMove;
			this.Unselect += element.Unselect;
		}

		private void EditorControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			UIElement element = sender as UIElement;
			// In chain mode a press only records the source; no drag starts and no mouse capture
			// is taken, so the release event comes from the control under the pointer.
			if(this.chainButton.IsChecked.Value)
			{
				upperControl = sender as EditorControl;
			}
			else 
			{
				this.dragFlag = true;
				this.dragOffset = e.GetPosition(element);
				// Capturing keeps move and release events coming to this control even when the
				// pointer outruns it.
				element.CaptureMouse();
				IDrawable target = (sender as IDrawable);
				if(target != null)
				{
					this.SelectDrawer(target);
				}
			}
		}

		private void EditorControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			UIElement element = sender as UIElement;
			if(this.chainButton.IsChecked.Value)
			{
				// The release target becomes the chain destination; it must be a
				// ProccessorControl, otherwise the attempt is cancelled.
				this.lowerControl = sender as ProccessorControl;
				if(upperControl == null || lowerControl == null)
				{
					this.SetChainMode(false);
					return;
				}
				// Releasing on the same control that was pressed cancels instead of chaining a
				// control to itself.
				if(upperControl.Equals(lowerControl))
				{
					this.SetChainMode(false);
					this.upperControl = null;
					return;
				}
				if(upperControl is ProccessorControl)
				{
					this.ConnectEditorControls(upperControl as ProccessorControl, this.lowerControl);
				}	
				else if(upperControl is ParameterControl)
				{
					this.ConnectEditorControls(upperControl as ParameterControl, this.lowerControl);
				}
				this.SetChainMode(false);
				this.upperControl = null;
			}
			else
			{
				if(this.dragFlag)
				{
					element.ReleaseMouseCapture();
					this.dragFlag = false;
				}
			}
		}
		/// <summary>
		/// Moves a control while dragging; with the pointer at (130,90) on the canvas and a grip
		/// offset of (10,10) the corner goes to (120,80), and with the grid on it snaps to
		/// (120,72).
		/// </summary>
		private void EditorControl_MouseMove(object sender, MouseEventArgs e)
		{
			if(this.dragFlag)
			{
				EditorControl control = sender as EditorControl;
				if(control != null)
				{
					Point position = Mouse.GetPosition(this.ampEditCanvas);
					position.X -= this.dragOffset.X;
					position.Y -= this.dragOffset.Y;
					if(this.gridButton.IsChecked.Value)
					{
						this.SetPointGridNearAxis(ref position);
					}
					control.Position = position;
					control.Update();
				}
			}
		}
		/// <summary>
		/// Rounds each axis to the nearest multiple of 24 by adding half a step before integer
		/// division: X 35 gives (35+12)/24 = 1, so 24, while X 37 gives 49/24 = 2, so 48.
		/// </summary>
		private void SetPointGridNearAxis(ref Point point)
		{
			int x = (int)(point.X + GridSize / 2) / GridSize;
			int y = (int)(point.Y + GridSize / 2) / GridSize;
			point.X = x * GridSize;
			point.Y = y * GridSize;
		}
		private void ChainButton_Click(object sender, RoutedEventArgs e)
		{
			this.SetChainMode(this.chainButton.IsChecked.Value);
		}
		private void ConnectEditorControls(ProccessorControl upperControl, ProccessorControl lowerControl)
		{
			LinkControl link = null;
			try
			{
				// The buffer link is sized with the sample count from VSTParameterManager; a
				// RouteException thrown here leaves link null, so nothing is added to the canvas.
				link = new BufferChainControl(upperControl, lowerControl, VSTParameterManager.GetInstance().SampleCount);
				// Inserting at index 0 puts the link first among the canvas children, so it draws
				// beneath the controls it joins; the link is pinned at (0,0) on the canvas.
				this.ampEditCanvas.Children.Insert(0, link);
				Canvas.SetLeft(link, 0);
				Canvas.SetTop(link, 0);
				link.MouseLeftButtonDown += this.LinkControl_MouseLeftButtonDown;
				this.Unselect += link.Unselect;
			}
			catch(RouteException ex)
			{
				System.Windows.MessageBox.Show(ex.Message + " 接続を取り消します。", "接続エラー", System.Windows.MessageBoxButton.OK, MessageBoxImage.Stop);
			}
		}
		/// <summary>
		/// Unlike the processor overload, this one catches no exception, so any error from
		/// ParameterChainControl reaches the caller.
		/// </summary>
		private void ConnectEditorControls(ParameterControl upperControl, ProccessorControl lowerControl)
		{
			LinkControl link = new ParameterChainControl(upperControl, lowerControl);
			this.ampEditCanvas.Children.Insert(0, link);
			Canvas.SetLeft(link, 0);
			Canvas.SetTop(link, 0);
			link.MouseLeftButtonDown += this.LinkControl_MouseLeftButtonDown;
			this.Unselect += link.Unselect;

		}
		private void Canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if(this.chainButton.IsChecked.Value)
			{
				this.SetChainMode(false);
			}
		}
		/// <summary>
		/// Keeps the toggle button and the cursor in step, so code that cancels chain mode also
		/// resets the cross cursor.
		/// </summary>
		private void SetChainMode(bool enable)
		{
			this.chainButton.IsChecked = enable;
			if(enable)ampEditCanvas.Cursor = System.Windows.Input.Cursors.Cross;
			else ampEditCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
		}
		/// <summary>
		/// Selecting the object that is already selected toggles it off and hides the property
		/// area; otherwise every subscriber is unselected first, then the new object is highlighted
		/// and, if it is an editor control, its property view is shown.
		/// </summary>
		private void SelectDrawer(IDrawable drawer)
		{
			if(!(this.selectedObject == drawer))
			{
				if(this.Unselect != null)
				{
					this.Unselect(this);
				}
				this.selectedObject = drawer;
				this.selectedObject.Select(this);
				EditorControl control = drawer as EditorControl;
				if(control != null)
				{
					this.DisplayPropertyEditorView(control);
				}
			}
			else
			{
				this.selectedObject.Unselect(this);
				this.selectedObject = null;
				this.propertyArea.Child = null;
				this.propertyArea.Visibility = Visibility.Hidden;
			}
		}

		private void DisplayPropertyEditorView(EditorControl propertyEditor)
		{
			this.propertyArea.Child = null;
			this.propertyArea.Visibility = Visibility.Hidden;
			// A null view leaves the area hidden, because it was cleared just above.
			UserControl view = propertyEditor.GetPropertyEditorView();
			if(view != null)
			{
				this.propertyArea.Child = view;
				this.propertyArea.Visibility = Visibility.Visible;
			}
		}

		private void LinkControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			IDrawable target = (sender as IDrawable);
			if(target != null)
			{
				this.SelectDrawer(target);
			}
		}

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			if(this.selectedObject != null)
			{
				this.DeleteDrawerObject(this.selectedObject);
				this.selectedObject = null;
			}
		}
		/// <summary>
		/// The target's Delete returns every element to remove from the canvas; each is removed and
		/// unsubscribed from Unselect. An EditOperationException only shows a message, leaving the
		/// canvas as it was before the call to Delete.
		/// </summary>
		private void DeleteDrawerObject(IDrawable target)
		{
			try
			{
				this.Unselect(this);
				this.propertyArea.Child = null;
				this.propertyArea.Visibility = Visibility.Hidden;
				IEnumerable<UIElement> elements = target.Delete();
				foreach(var element in elements)
				{
					ampEditCanvas.Children.Remove(element);
				}
				// Each returned element must implement IDrawable, since Cast throws
				// InvalidCastException otherwise.
				IEnumerable<IDrawable> drawers = elements.Cast<IDrawable>();
				foreach(IDrawable drawer in drawers)
				{
					this.Unselect -= drawer.Unselect;
				}
			}
			catch(EditOperationException ex)
			{
				System.Windows.MessageBox.Show(ex.Message, "編集エラー", System.Windows.MessageBoxButton.OK, MessageBoxImage.Stop);
			}
		}
		/// <summary>
		/// Clears the design but keeps the input and output controls; it loops over an array
		/// snapshot, so removing children does not disturb the loop.
		/// </summary>
		private void DeleteAllControlFromCanvas()
		{
			IDrawable[] objs = ampEditCanvas.Children.Cast<IDrawable>().ToArray();
			for(int i = objs.Length -1; i >= 0; i--)
			{
				EditorControl target = objs[i] as EditorControl;
				if(target != null && (!(target is OutputControl)) && (!(target is InputControl)))
				{
					this.DeleteDrawerObject(target);
				}
			}
		}
		private void SaveMenu_Click(object sender, RoutedEventArgs e)
		{
			var sfd = new System.Windows.Forms.SaveFileDialog();

			//[ファイルの種類]ボックスに表示される選択肢を設定
			sfd.Filter = "Amp File(*.amp)|*.amp";
			sfd.Title = "Choose a location to save a file";
			sfd.RestoreDirectory = true;
			if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Saves canvas children and main parameters together, matching what
				// GetStatusCreaters returns.
				List<IStatusCreatable> creater = new List<IStatusCreatable>();
				creater.AddRange(this.ampEditCanvas.Children.Cast<IStatusCreatable>());
				creater.AddRange(this.mainParameterStack.mainParameterStack.Children.Cast<IStatusCreatable>());
				AmplifierFile file = new AmplifierFile();
				file.WriteToFile(sfd.FileName, creater);
			}
		}

		private void LoadMenu_Click(object sender, RoutedEventArgs e)
		{
			var ofd = new System.Windows.Forms.OpenFileDialog();

			//[ファイルの種類]ボックスに表示される選択肢を設定
			ofd.Filter = "Amp File(*.amp)|*.amp";
			ofd.Title = "Select a file to load";
			ofd.RestoreDirectory = true;
			
			if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				AmplifierFile file = new AmplifierFile();
				// The file is read before the canvas is cleared, so a read that throws leaves the
				// current design in place.
				IEnumerable<ControlStatus> statuses = file.ReadFromFile(ofd.FileName);
				this.DeleteAllControlFromCanvas();
				this.LoadStatuses(statuses);
			}
		}

		private void Canvas_KeyDown(object sender, KeyEventArgs e)
		{
			if(System.Windows.Input.Key.Delete == e.Key)
			{
				if(this.selectedObject != null)
				{
					this.DeleteDrawerObject(this.selectedObject);
					this.selectedObject = null;
				}
				e.Handled = true;//そのままだとSTOPボタンに移動してしまう
			}
			
		}
		/// <summary>
		/// Searches a snapshot of the canvas controls; the result may hold several controls with
		/// the same Id, and callers take the first or fall back.
		/// </summary>
		private IEnumerable<EditorControl> GetEditorControlFromCanvas(string id)
		{
			List<EditorControl> all = new List<EditorControl>();
			foreach(UIElement element in this.ampEditCanvas.Children)
			{
				EditorControl control = element as EditorControl;
				if(control != null)
				{
					all.Add(control);
				}
			}
			return all.Where(control => control.Id == id);
		}
		#endregion Private Methods
	}
}
