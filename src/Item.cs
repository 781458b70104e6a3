/*
 * Wraps one Outlook item object and reaches its members by name through late binding rather than
 * through a typed interface. Every property getter and setter goes through getPropValue or
 * setPropValue, and Save, Move and Delete go through callMethod. Each helper calls InvokeMember on
 * the cached runtime type, traces any failure and rethrows it unchanged. The finalizer releases
 * the wrapped COM object when the wrapper is collected.
 */
using System;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace ralvario
{
    public class Item
    {
        /// <summary>
        /// The wrapped item, passed to every InvokeMember call and also handed out unchanged by the
        /// item property.
        /// </summary>
        private object _item;
        /// <summary>
        /// Cached once in the constructor; for a COM object this is the runtime wrapper type, so
        /// InvokeMember dispatches by member name through IDispatch.
        /// </summary>
        private Type _type;
        /// <summary>
        /// Shared empty argument array used by property reads and parameterless method calls.
        /// </summary>
        private object[] _args;

        /// <summary>
        /// A null item throws NullReferenceException at GetType, so no wrapper can exist without an
        /// object.
        /// </summary>
        public Item(object item)
        {
            _item = item;
            _type = _item.GetType();
            _args = new object[] { };
        }

        /// <summary>
        /// Runs on the finalizer thread. ReleaseComObject lowers the runtime callable wrapper's
        /// reference count and throws ArgumentException for a non-COM object; every exception is
        /// swallowed here, because one escaping a finalizer would end the process.
        /// </summary>
        ~Item()
        {
            try
            {
                Marshal.ReleaseComObject(_item);
            }
            catch
            { }
        }

        /// <summary>
        /// GetField and GetProperty are combined so one call reads the member whichever kind it is.
        /// A failed lookup or a failure inside the item is traced and then rethrown with its
        /// original stack by the bare throw.
        /// </summary>
        private object getPropValue(string name)
        {
            try
            {
                return _type.InvokeMember(name, BindingFlags.GetField |
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, _item, _args);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Item property " + name + " not found. Error msg:" + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The new value goes in a one-element argument array, which is the form InvokeMember
        /// expects for a property or field set.
        /// </summary>
        private void setPropValue(string name, object value)
        {
            try
            {
                _type.InvokeMember(name, BindingFlags.SetField | BindingFlags.Public | BindingFlags.Instance |
                BindingFlags.SetProperty, null, _item, new object[] { value });
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Item property " + name + " not found. Error msg:" + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Parameterless call that reuses the shared empty argument array.
        /// </summary>
        private object callMethod(string method)
        {
            try
            {
                return _type.InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, _item, _args);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Method " + method + " not found. Error msg:" + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The caller's arguments are passed positionally to the named method.
        /// </summary>
        private object callMethod(string method, object[] args)
        {
            try
            {
                return _type.InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, _item, args);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Method " + method + " not found. Error msg:" + e.Message);
                throw;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the item returns something other than an
        /// attachments collection.
        /// </summary>
        public Outlook.Attachments Attachments
        {
            get
            {
                return (Outlook.Attachments)getPropValue("Attachments");
            }
        }

        public string Body
        {
            get
            {
                return (string)getPropValue("Body");
            }
            set
            {
                setPropValue("Body", value);
            }
        }

        public string Categories
        {
            get
            {
                return (string)getPropValue("Categories");
            }
            set
            {
                setPropValue("Categories", value);
            }
        }


        public string EntryID
        {
            get
            {
                return (string)getPropValue("EntryID");
            }
        }

        public string Mileage
        {
            get
            {
                return (string)getPropValue("Mileage");
            }
            set
            {
                setPropValue("Mileage", value);
            }
        }

        public object item
        {
            get
            {
                return _item;
            }
        }

        public Outlook.ItemProperties ItemProperties
        {
            get
            {
                return (Outlook.ItemProperties)getPropValue("ItemProperties");
            }
        }

        public void Save()
        {
            callMethod("Save");
        }

        /// <summary>
        /// Returns whatever Move yields as a plain object, not wrapped in a new Item.
        /// </summary>
        public object Move(Outlook.MAPIFolder dstFolder)
        {
            object[] args = new object[] { dstFolder };
            return callMethod("Move", args);
        }

        public void Delete()
        {
            callMethod("Delete");
        }

        public string Subject
        {
            get
            {
                return (string)getPropValue("Subject");
            }
            set
            {
                setPropValue("Subject", value);
            }
        }

        public bool UnRead
        {
            get
            {
                // Unboxes the returned value, so a null or non-bool result throws rather than
                // yielding false.
                return (bool)getPropValue("UnRead");
            }
            set
            {
                setPropValue("UnRead", value);
            }
        }

        public Outlook.UserProperties UserProperties
        {
            get
            {
                return (Outlook.UserProperties)getPropValue("UserProperties");
            }
        }

        public Outlook.OlBodyFormat BodyFormat
        {
            get
            {
                // The value comes back boxed; C# allows unboxing a boxed int straight to the enum
                // type.
                return (Outlook.OlBodyFormat)getPropValue("BodyFormat");
            }
            set
            {
                setPropValue("BodyFormat", value);
            }
        }

        public string HTMLBody
        {
            get
            {
                return (string)getPropValue("HTMLBody");
            }
            set
            {
                setPropValue("HTMLBody", value);
            }
        }
    }
}
