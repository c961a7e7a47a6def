using UnityEngine;

public class CameraWobble : MonoBehaviour
{
    public static CameraWobble _CW;

    Transform mT;

    [Header("НАСТРОЙКИ")]
    public float amplitude; //Общая амплитуда для всех осей

    [Header(">X")]
    public bool axis_X;
    float speedX, nextSpeedX; //Текущая, следующая скорость
    float x;

    float nextTimeX;
    float timerX;
    public float minTimeX; //Минимальное время вращения в одну сторону
    public float maxTimeX; //Максимальное

    float nextDegreesX;
    float currentDegreesX;
    public float minDegreesX; //Минимальное угол отклонения
    public float maxDegreesX; //Максимальное

    [Header("Y")]
    public bool axis_Y;
    float speedY, nextSpeedY; //Текущая, следующая скорость
    float y;

    float nextTimeY;
    float timerY;
    public float minTimeY; //Минимальное время вращения в одну сторону
    public float maxTimeY; //Максимальное

    float nextDegreesY;
    float currentDegreesY;
    public float minDegreesY; //Минимальное угол отклонения
    public float maxDegreesY; //Максимальное

    [Header("Z")]
    public bool axis_Z;
    float speedZ, nextSpeedZ; //Текущая, следующая скорость
    float z;

    float nextTimeZ;
    float timerZ;
    public float minTimeZ; //Минимальное время вращения в одну сторону
    public float maxTimeZ; //Максимальное

    float nextDegreesZ;
    float currentDegreesZ;
    public float minDegreesZ; //Минимальное угол отклонения
    public float maxDegreesZ; //Максимальное

    private void Awake()
    {
        _CW = this;
        mT = GetComponent<Transform>();
    }

    private void Update()
    {
        //X
        if (axis_X)
        {
            timerX += Time.deltaTime;

            if (timerX >= nextTimeX) //Вруча новые параметры
            {
                timerX = 0; //Сброс таймера
                nextTimeX = Random.Range(minTimeX, maxTimeX); //Новое время
                nextDegreesX = Random.Range(minDegreesX, maxDegreesX); //Новый угол
                nextSpeedX = Random.Range(minDegreesX, maxDegreesX); //Новая скорость
            }
            //Или обработка текущих значением
            currentDegreesX = Mathf.Lerp(currentDegreesX, nextDegreesX, timerX / nextTimeX);
            speedX = Mathf.Lerp(speedX, nextSpeedX, timerX / nextTimeX);

            x = Mathf.Sin(Time.time * amplitude) * speedX;
        }

        //Y
        if (axis_Y)
        {
            timerY += Time.deltaTime;

            if (timerY >= nextTimeY) //Вруча новые параметры
            {
                timerY = 0; //Сброс таймера
                nextTimeY = Random.Range(minTimeY, maxTimeY); //Новое время
                nextDegreesY = Random.Range(minDegreesY, maxDegreesY); //Новый угол
                nextSpeedY = Random.Range(minDegreesY, maxDegreesY); //Новая скорость
            }
            //Или обработка текущих значением
            currentDegreesY = Mathf.Lerp(currentDegreesY, nextDegreesY, timerY / nextTimeY);
            speedY = Mathf.Lerp(speedY, nextSpeedY, timerY / nextTimeY);

            y = Mathf.Sin(Time.time * amplitude) * speedY;
        }

        //Z
        if (axis_Z)
        {
            timerZ += Time.deltaTime;

            if (timerZ >= nextTimeZ) //Вруча новые параметры
            {
                timerZ = 0; //Сброс таймера
                nextTimeZ = Random.Range(minTimeZ, maxTimeZ); //Новое время
                nextDegreesZ = Random.Range(minDegreesZ, maxDegreesZ); //Новый угол
                nextSpeedZ = Random.Range(minDegreesZ, maxDegreesZ); //Новая скорость
            }
            //Или обработка текущих значением
            currentDegreesZ = Mathf.Lerp(currentDegreesZ, nextDegreesZ, timerZ / nextTimeZ);
            speedZ = Mathf.Lerp(speedZ, nextSpeedZ, timerZ / nextTimeZ);

            z = Mathf.Sin(Time.time * amplitude) * speedZ;
        }

        mT.eulerAngles = new Vector3(x, y, z);
    }

}
