// Plain stand-in for the vehicle package's CarControl: holds the driver inputs the game sets; once started, each fixed step it pushes its Rigidbody along its forward by the motor, brakes it and turns it about its up axis by the steering.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public float steerInput, motorInput, brakeInput, handbrakeInput;
	public int gearInput;
	public float motorForce = 10f, brakeForce = 15f, maxSpeed = 30f, maxTurnRate = 90f, fullTurnSpeed = 8f, grip = 0.2f;
	public bool running;

	public void StartCar()
	{
		steerInput = motorInput = brakeInput = handbrakeInput = 0f;
		gearInput = 0;
		running = true;
	}

	void FixedUpdate()
	{
		var body = GetComponent<Rigidbody>();
		if (!running || !body) return;
		float dt = Time.fixedDeltaTime;
		Vector3 forward = transform.forward, up = transform.up, right = transform.right;
		float speed = Vector3.Dot(body.velocity, forward);
		int gear = gearInput > 0 ? 1 : gearInput < 0 ? -1 : 0;
		float motor = Mathf.Clamp01(motorInput);
		if (gear != 0 && motor > 0f && speed * gear < maxSpeed) body.AddForce(forward * (gear * motor * motorForce), ForceMode.Acceleration);
		float brake = Mathf.Clamp01(Mathf.Max(brakeInput, handbrakeInput));
		if (brake > 0f && speed != 0f) body.AddForce(-forward * (Mathf.Sign(speed) * Mathf.Min(Mathf.Abs(speed), brake * brakeForce * dt)), ForceMode.VelocityChange);
		float sideways = Vector3.Dot(body.velocity, right);
		body.AddForce(-right * (sideways * grip), ForceMode.VelocityChange);
		float turnRate = Mathf.Clamp(steerInput, -1f, 1f) * maxTurnRate * Mathf.Deg2Rad * Mathf.Clamp(speed / fullTurnSpeed, -1f, 1f);
		float yawRate = Vector3.Dot(body.angularVelocity, up);
		body.AddTorque(up * (turnRate - yawRate), ForceMode.VelocityChange);
	}
}
