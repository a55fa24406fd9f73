namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies why an appointment state was changed.
	/// </summary>
	public enum AppointmentChangeReason
	{
		/// <summary>
		/// Means that an appointment times or properties changed.
		/// </summary>
		ClassRegards,
		/// <summary>
		/// Means that user selected an appointment in a calendar and changed selected appointments.
		/// </summary>
		SelectionChanged,
		/// <summary>
		/// Wskazuje, że zmieniono zakres terminów wyświetlanych w kalendarzu przez wybranie innych kafelek lub zmianę rozmiaru kalendarza.
		/// </summary>
		SelectionCalendarChange,
		/// <summary>
		/// Znaczy, że zakończono edycję opisu terminu w kalendarzu.
		/// </summary>
		EditEnd,
		/// <summary>
		/// Znaczy, że termin został podzielony na dwie części za pomocą polecenia SplitAppointment.
		/// </summary>
		Split,
		/// <summary>
		/// Oznacza, że użytkownik wybrał opcję dzielenia terminów za pomocą narzędzi w kalendarzu.
		/// </summary>
		NewSplit,
		/// <summary>
		/// Znaczy, że dwa rozdzielone terminy zostały połączone w jeden za pomocą metody MergeAppointments.
		/// </summary>
		Merge,
		/// <summary>
		/// Znaczy, że rozdzielone dwa terminy zostały połączone w jeden przez użytkownika za pomocą narzędzi w kalendarzu.
		/// </summary>
		RemoveMerge,
		/// <summary>
		/// Znaczy, że został wykonany operacja drag&drop w kalendarzu.
		/// </summary>
		DragDrop,
		/// <summary>
		/// Znaczy, że został zmieniony rozmiar termina drag&drop w kalendarzu.
		/// </summary>
		Grow,
		/// <summary>
		/// Oznacza, że termin dodano do kalendarza.
		/// </summary>
		Added,
		/// <summary>
		/// Oznacza, że termin usunięto z kalendarza.
		/// </summary>
		Deleted,
		/// <summary>
		/// Czy obiekt powstał dzięki operacjom drag&drop na kalendarzu
		/// </summary>
		UndoAdding,
		/// <summary>
		/// Oznacza, że zmieniono cykliczność terminu.
		/// </summary>
		RecurringChanged,
		/// <summary>
		/// Oznacza, że zostanie utworzony wyjątek lub zmienione wystąpienie terminu
		/// </summary>
		CreateException,
		/// <summary>
		/// Oznacza, że zmienił się stan ważności terminu.
		/// </summary>
		ImportanceChanged,
		/// <summary>
		/// Oznacza, że zmienił się stan prywatności terminu.
		/// </summary>
		PrivateChanged,
		/// <summary>
		/// Oznacza, że zmienił się stan terminu (Do Not Disturb).
		/// </summary>
		BusyChanged,
		/// <summary>
		/// Oznacza, że zmienił się stan kategorii terminu.
		/// </summary>
		CategoryChanged
	}
}
