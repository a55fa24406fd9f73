/*
 * Represents one changed or removed occurrence of a recurring appointment, keyed by the date on
 * which that occurrence would normally have fallen. A null replacement appointment means the
 * occurrence is deleted. Otherwise the appointment is initialized as an exception, bound to the
 * owning collection's recurrence pattern, or to no pattern while the exception is in no
 * collection. Changing the date or the deleted state tells the owning collection to refresh its
 * key and to signal the pattern. A nested converter lets design-time serialization write an
 * instance as a constructor call.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using PrivoTra.Core;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace PrivoTra.Calendars {
    [DesignTimeVisible(false),
    TypeConverterAttribute(typeof(ExceptionOfRecurrence.Converter)),
    DebuggerDisplay("{OriginalDate}, deleted: {Deleted}")]
    [ComVisible(true)]
    public class ExceptionOfRecurrence {
        /// <summary>
        /// Owning collection, set by attach and cleared by detach, and null while the exception
        /// belongs to no collection.
        /// </summary>
        ExceptionOfRecurrenceCollection coll;
        DateTime originalDate;
        /// <summary>
        /// Replacement appointment; null is what makes Deleted true.
        /// </summary>
        Appointment appointment;

        public ExceptionOfRecurrence() {
        }

        public ExceptionOfRecurrence(DateTime originalDate) {
            this.originalDate = originalDate;
        }

        public ExceptionOfRecurrence(DateTime originalDate, DateTime dateBegin, DateTime dateEnd, bool allDay, int resourceIndex) {
            this.originalDate = originalDate;
            appointment = new Appointment(dateBegin, dateEnd, allDay, resourceIndex);
            // No collection exists yet, so the appointment gets a null pattern; attach rebinds it
            // once the exception is inserted.
            appointment.init(null, RecurrenceState.Exception);
        }

        internal ExceptionOfRecurrence(DateTime originalDate, Appointment ap) {
            this.originalDate = originalDate;
            appointment = ap;
        }

        [Description("Date a modified appointment occurs in a recurrence pattern."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime OriginalDate {
            get { return originalDate; }
            set {
                originalDate = value;
                if (coll != null) {
                    // we must invalidate key if we change it...
                    coll.MarkChangeKey();
                    // After the key is invalidated, resync tells the pattern that its exceptions
                    // changed.
                    coll.resync();
                }
            }
        }

        [Description("Determines whether an exception deletes an appointment from recurrence pattern."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Deleted {
            get { return appointment == null; }
            set {
                // Assigning the current value does nothing, so no resync is triggered.
                if (value != Deleted) {
                    if (value)
                        appointment = null;
                    else {
                        // Undeleting creates a fresh appointment, so details of any earlier
                        // replacement are not restored.
                        appointment = new Appointment();

                        if (coll == null)
                            appointment.init(null, RecurrenceState.Exception);
                        else
                            appointment.init(coll.recurrence, RecurrenceState.Exception);
                    }
                    if (coll != null)
                        coll.resync();
                }
            }
        }

        [Description("An appointment object containing information on an appointment object replacing a regular appointment object occuring in a recurrence pattern."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Appointment Appointment {
            get { return appointment; }
        }

        /// <summary>
        /// Called by the collection on insert; newColl must not be null because its recurrence is
        /// read to rebind the appointment.
        /// </summary>
        internal void attach(ExceptionOfRecurrenceCollection newColl) {
            coll = newColl;

            if (appointment != null)
                appointment.init(coll.recurrence, RecurrenceState.Exception);
        }

        /// <summary>
        /// Called by the collection before removal, leaving the appointment bound to no pattern.
        /// </summary>
        internal void detach() {
            coll = null;

            if (appointment != null)
                appointment.init(null, RecurrenceState.Exception);
        }

        internal class Converter : ExpandableObjectConverter {
            public override bool CanConvertTo(ITypeDescriptorContext ctx, Type t) {
                if (t == typeof(InstanceDescriptor))
                    return true;

                return base.CanConvertTo(ctx, t);
            }

            static readonly Type[] ctorPars1 = { typeof(DateTime) };
            static readonly Type[] ctorPars2 = { typeof(DateTime), typeof(DateTime), typeof(DateTime), typeof(bool), typeof(int) };

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
                if (destinationType == typeof(InstanceDescriptor)) {
                    ExceptionOfRecurrence ex = (ExceptionOfRecurrence)value;

                    Type[] pars;
                    object[] values;

                    // A deleted exception maps to the single-date constructor, while a kept one
                    // maps to the five-argument constructor that rebuilds its appointment's start,
                    // end, all-day flag and resource index.
                    if (ex.Deleted) {
                        pars = ctorPars1;
                        values = new object[] { ex.OriginalDate };
                    } else {
                        pars = ctorPars2;
                        values = new object[] { ex.OriginalDate, ex.Appointment.Start, ex.Appointment.End, ex.Appointment.AllDayEvent, ex.Appointment.ResourceIndex };
                    }

                    ConstructorInfo ci = typeof(ExceptionOfRecurrence).GetConstructor(pars);
                    // Passing false marks the description as incomplete, so the serializer still
                    // writes other visible members such as the Appointment content.
                    return new InstanceDescriptor(ci, values, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
