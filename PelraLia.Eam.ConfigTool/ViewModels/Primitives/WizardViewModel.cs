/*
 * Runs a sequence of step screens as a wizard. Subclasses fill WizardScreenViewModels, then
 * Initialize resets every screen, loads them into a Caliburn.Micro conductor that keeps one screen
 * active, and sets up a collection view that tracks the current position. MoveNext applies the
 * current screen's changes before advancing, or closes the wizard after the last step. Property
 * changes on an activated screen re-raise the wizard's own properties, so the navigation buttons
 * re-evaluate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using PelraLia.Eam.ConfigTool.Services;
using Caliburn.Micro;
using log4net;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.Primitives
{
    /// <summary>
    /// Models a wizard that displays a series of steps.
    /// </summary>
    public abstract class WizardViewModel : ScreenViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WizardViewModel));

        public WizardViewModel(string displayName, IServices services)
            : base(displayName)
        {
            this.Services = services;

            // Conductor setup.
            this.Conductor = new Conductor<WizardScreenViewModel>.Collection.OneActive();
            // Re-raises the conductor's event through this class's event, which starts with an
            // empty handler so raising it never needs a null check.
            this.Conductor.ActivationProcessed += (sender, e) => this.ActivationProcessed(sender, e);

            // View models that represent each wizard screen.
            this.WizardScreenViewModels = new List<WizardScreenViewModel>();

            (this.Conductor as IActivate).Activate();

            return;
        }

        public event EventHandler<ActivationProcessedEventArgs> ActivationProcessed = (a, c) => { };

        // Returns an observable collection of wizard screens.
        public IObservableCollection<WizardScreenViewModel> Items
        {
            get
            {
                return this.Conductor.Items;
            }
        }

        public WizardScreenViewModel ActiveItem
        {
            get
            {
                return this.Conductor.ActiveItem;
            }
        }

        private Conductor<WizardScreenViewModel>.Collection.OneActive Conductor
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until Initialize runs, so the navigation properties and methods must not be
        /// used before that.
        /// </summary>
        private ListCollectionView CollectionView
        {
            get;
            set;
        }

        private IServices Services
        {
            get;
            set;
        }

        protected ICollection<WizardScreenViewModel> WizardScreenViewModels
        {
            get;
            private set;
        }

        /// <summary>
        /// With eleven screens, Count is 11 and this becomes true at position 10.
        /// </summary>
        private bool IsLastItem
        {
            get
            {
                return this.CollectionView.CurrentPosition == (this.CollectionView.Count - 1);
            }
        }

        public string MoveNextCaption
        {
            get
            {
                if (this.IsLastItem)
                {
                    return "Finish";
                }

                return "Next";
            }
        }

        public bool CanMovePrevious
        {
            get
            {
                // False on the first screen, at position 0.
                return this.CollectionView.CurrentPosition > 0;
            }
        }

        public bool CanMoveNext
        {
            get
            {
                // True whenever the current position is a valid index. The checks below then
                // require the screen to be valid and not busy.
                var result = this.CollectionView.CurrentPosition < this.CollectionView.Count;

                var validatableObject = this.CollectionView.CurrentItem as IValidatable;
                if (validatableObject != null)
                {
                    result = result && validatableObject.IsValid;
                }

                var boundScreenObject = this.CollectionView.CurrentItem as WizardScreenViewModel;
                if (boundScreenObject != null)
                {
                    result = result && !boundScreenObject.IsBusy;
                }

                return result;
            }
        }

        /// <summary>
        /// Clearing Items first lets Initialize run again without duplicating screens, and each
        /// screen's Initialize wipes its entered data. The view starts at the first screen, which
        /// is then activated.
        /// </summary>
        public void Initialize()
        {
            logger.DebugFormat("Initializing wizard: {0}", this.GetType());
            this.Conductor.Items.Clear();
            foreach (var wizardScreenViewModel in this.WizardScreenViewModels)
            {
                logger.DebugFormat("Initializing wizard screen: {0}", wizardScreenViewModel.GetType());
                wizardScreenViewModel.Initialize();
            }

            this.Conductor.Items.AddRange(this.WizardScreenViewModels);

            this.CollectionView = new ListCollectionView(this.WizardScreenViewModels.ToList<WizardScreenViewModel>());
            this.CollectionView.MoveCurrentToFirst();

            this.ActivateCurrentItem();
        }

        /// <summary>
        /// Applies the current screen's changes, then either finishes on the last screen or
        /// advances. If ApplyChanges throws, the error is logged and shown, and the wizard stays on
        /// the same screen.
        /// </summary>
        public void MoveNext()
        {
            var currentItem = this.CollectionView.CurrentItem as WizardScreenViewModel;

            if (currentItem != null)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    currentItem.IsBusy = true;
                    logger.DebugFormat("Attempting to ApplyChanges for {0}", currentItem.GetType().Name);
                    currentItem.ApplyChanges();
                }
                catch (Exception e)
                {
                    var message = String.Format("An error occurred while applying changes: {0} - {1}", e.GetType().Name, e.Message);
                    logger.Error(message, e);
                    this.Services.Dialog.AlertError(message, "Error");
                    return;
                }
                finally
                {
                    // Runs on both success and failure, so the busy flag and wait cursor never
                    // stay set.
                    currentItem.IsBusy = false;
                    Mouse.OverrideCursor = null;
                }
            }

            if (this.IsLastItem)
            {
                this.Finish();
                return;
            }

            this.CollectionView.MoveCurrentToNext();

            this.ActivateCurrentItem();
            // Re-raises all change notifications so that the caption and the navigation flags
            // reflect the new position.
            this.Refresh();

            return;
        }

        /// <summary>
        /// Does not call ApplyChanges, so the screen being left keeps its entered values without
        /// applying them.
        /// </summary>
        public void MovePrevious()
        {
            this.CollectionView.MoveCurrentToPrevious();

            this.ActivateCurrentItem();
            this.Refresh();

            return;
        }

        public void Cancel()
        {
            this.TryClose();

            return;
        }

        protected virtual void Finish()
        {
            this.TryClose();

            return;
        }

        /// <summary>
        /// Removing the handler before adding it keeps a revisited screen from getting a second
        /// subscription.
        /// </summary>
        private void ActivateCurrentItem()
        {
            var currentItem = this.CollectionView.CurrentItem as WizardScreenViewModel;
            logger.DebugFormat("Activating wizard screen: {0}", currentItem.GetType().Name);
            
            this.Conductor.ActivateItem(currentItem);

            // Attach to properties that may change in the current screen.
            var inpc = this.CollectionView.CurrentItem as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= this.OnCurrentItemPropertyChanged;
                inpc.PropertyChanged += this.OnCurrentItemPropertyChanged;
            }

            return;
        }

        /// <summary>
        /// Any property change except ErrorText refreshes the wizard, which re-evaluates
        /// CanMoveNext against the screen's IsValid and IsBusy.
        /// </summary>
        private void OnCurrentItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ErrorText")
            {
                this.Refresh();
            }
        }
    }
}
