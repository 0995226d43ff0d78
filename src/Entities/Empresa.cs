/*
 * Holds a company's identity and report details, and raises PropertyChanged for each change so
 * that bound views refresh. Every setter compares the new value with the stored one and notifies
 * only when they differ, so assigning the same value twice raises one event.
 */
using System.ComponentModel;

namespace Model.Entities
{
    public class Empresa : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed; the name passed in must match the property
        /// name for bindings to react.
        /// </summary>
        public void notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // Passes this instance as the sender, so one handler can serve several companies.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        string rfc;
        public string Rfc
        {
            get { return rfc; }
            set
            {
                // Strings are compared by value, so setting an equal string, or null over null,
                // raises nothing.
                if (value != rfc)
                {
                    rfc = value;
                    notify("Rfc");
                }
            }
        }

        string nombre;
        public string Nombre
        {
            get { return nombre; }
            set
            {
                if (value != nombre)
                {
                    nombre = value;
                    notify("Nombre");
                }
            }
        }

        string direccion;
        public string Direccion
        {
            get { return direccion; }
            set
            {
                if (value != direccion)
                {
                    direccion = value;
                    notify("Direccion");
                }
            }
        }

        string logo;
        public string Logo
        {
            get { return logo; }
            set
            {
                if (value != logo)
                {
                    logo = value;
                    notify("Logo");
                }
            }
        }

        /// <summary>
        /// Path and File are set and notified independently; nothing here combines them.
        /// </summary>
        string path;
        public string Path
        {
            get { return path; }
            set
            {
                if (value != path)
                {
                    path = value;
                    notify("Path");
                }
            }
        }

        /// <summary>
        /// The backing field is fileName, but the event names the property File, which is the name
        /// listeners match on.
        /// </summary>
        string fileName;
        public string File
        {
            get { return fileName; }
            set
            {
                if (value != fileName)
                {
                    fileName = value;
                    notify("File");
                }
            }
        }

        string banco;
        public string Banco
        {
            get { return banco; }
            set
            {
                if (value != banco)
                {
                    banco = value;
                    notify("Banco");
                }
            }
        }

        string cuenta;
            public string Cuenta
        {
            get { return cuenta; }
            set
            {
                if (value != cuenta)
                {
                    cuenta = value;
                    notify("Cuenta");
                }
            }
        }
    }
}
