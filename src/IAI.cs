/*
 * Begin starts a task, Update and FixedUpdate step it, and OnComplate reports its end.
 */
using System;

public interface IAI
{
	bool IsComplate { get; }

	bool IsRunning { get; }

	Action<IAI> OnComplate { get; set; }

	void Begin();

	void Update();

	void FixedUpdate();
}
