/*
 * Gives view models property-change notification, a busy flag, a title and their own TennantApi.
 * SetProperty writes a backing field and raises PropertyChanged only when the value really
 * changes, and Dispose passes disposal on to the API client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ValdeVo.Bll;

namespace ValdeVo.Models
{
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// One TennantApi, and so one HttpClient, for the view model's life; Dispose releases it.
        /// </summary>
        public TennantApi Api { get; } = new TennantApi();

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Returns whether the value changed. CallerMemberName fills in the name of the calling
        /// property, so setters do not have to pass it.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Uses the default equality for T, so setting an equal value does nothing: no
            // assignment, no callback and no event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The optional callback runs after the field is updated and before listeners are told,
            // so it already sees the new value.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the handler first, so a listener removed between the null check and the call
            // cannot cause a null invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Disposes the API client; using Api after this is not supported.
        /// </summary>
        public void Dispose()
        {
            Api?.Dispose();
        }
    }
}
