/*
 * Keeps a FlexEntry marked valid only while its text has a non-whitespace character. The check
 * reruns on every text change. Each result is copied to this behavior's bindable IsValid and to
 * the entry's own IsValid.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using System;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.Behaviors
{
    public class RequiredValidatorBehavior : Behavior<FlexEntry>, IBaseBehavior
    {
        /// <summary>
        /// Defaults to false, so the entry reads invalid until its first text change. TwoWay lets a
        /// bound view model see each update.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
                    BindableProperty.Create("IsValid", typeof(bool), typeof(RequiredValidatorBehavior),
                                defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }


        protected override void OnAttachedTo(FlexEntry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }
        private void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as FlexEntry;
            if (entry != null)
            {
                // Null, empty or all-space text, such as "   ", gives false.
                this.IsValid = !String.IsNullOrWhiteSpace(e.NewTextValue);
                entry.IsValid = this.IsValid;
            }
        }

        protected override void OnDetachingFrom(FlexEntry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
