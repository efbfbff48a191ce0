/// <summary>
/// Состояние платежа.
/// </summary>
public enum BillingStatus
{
	/// <summary>
	/// Новая запись.
	/// </summary>
	New   = 0,
	
	/// <summary>
	/// Платёж завершён.
	/// </summary>
	Done  = 1,
	
	/// <summary>
	/// Платёж отклонён.
	/// </summary>
	Error = 2,

	WaitingAnswer = 3,
	Confirmed = Done,
	Rejected = Error,
};

/// <summary>
/// Состояние отправки.
/// </summary>
public enum BillingState
{
	/// <summary>
	/// Новая запись.
	/// </summary>
	New    = 0,
	
	/// <summary>
	/// На отправку.
	/// </summary>
	ToSend = 1,
	
	/// <summary>
	/// Отправлено.
	/// </summary>
	Sended = 2,
};
