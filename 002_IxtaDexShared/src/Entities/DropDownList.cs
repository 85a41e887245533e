/*
 * A selectable list item with code, text, value and type, plus check and enabled flags for
 * binding. It implements INotifyPropertyChanged, but listeners hear of a change only when
 * OnPropertyRaised is called.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaDex.Shared.Entities
{
    public class DropDownList : INotifyPropertyChanged
    {
        public string Code { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public string Flex01 { get; set; }
        private bool vcheckedstatus;
        private bool visenabled;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool Checked
        {
            get { return vcheckedstatus; }
            set { vcheckedstatus = value; }
        }

        public bool IsEnabled
        {
            get { return visenabled; }
            set { visenabled = value; }
        }

        /// <summary>
        /// Called with no argument from inside a property, it reports that property's name; with no
        /// subscribers it does nothing.
        /// </summary>
        public void OnPropertyRaised([CallerMemberName] string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }

        }
    }
}
