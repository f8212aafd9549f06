/*
 * Combines disposal, property-change notification and MVVM Light cleanup into one view model
 * contract that also exposes read-only expert and preview mode flags.
 */
using System;
using System.ComponentModel;

namespace BeldeVia.UI.ViewModels
{
    public interface IViewModelBase : IDisposable, INotifyPropertyChanged, GalaSoft.MvvmLight.ICleanup
    {
        bool IsExpertMode { get; }
        bool IsPreviewMode { get; }
    }
}
