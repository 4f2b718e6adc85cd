using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayManager : MonoBehaviour
{
    public enum StartAt
    {
        voidStart,      //С самого начала!
        waitTilInvoked  //Долго запускается (Например, если нужно подождать, стоять ли препятствию на корутине).
    }
    [SerializeField] private StartAt startAt;

    public enum Loop
    {
        UntilStopped,       //Играет долго...
        UntilPlayedXTimes,  //Играет определённое количество раз.
        PlayOnce            //Играет лишь раз.
    }
    [SerializeField] private Loop loop;

    public enum LoopIs
    {
        TheSameTrack,
        AnOtherTrack
    }
    [SerializeField] private LoopIs loopIs;

    //Время между проигрыванием треков/частей.
    [SerializeField] float startDelay;          //Задержка перед началом.
    [SerializeField] float loopDelay;           //Задержка loop'а, играющего тоже самое.
    [SerializeField] float loopDelay2;          //Задержка loop'а, играющего совершенно иное.
    [SerializeField] float endingDelay;         //Задержка перед окончанием.
    [SerializeField] float startEndingDelay;    //Задержка перед окончанием при запуске.

    //Для опции "Играет определённое количество раз".
    [SerializeField] int playedXTimes;
    [SerializeField] bool playAfterXTimes;

    //Остановка.
    [SerializeField] public bool isStopping; //Если мы хотим остановить игру (первый раз)...
    [SerializeField] public bool needToStopNOW; //Если мы хотим остановить игру (второй раз)...

    //Треки.
    [SerializeField] private AudioClip track; //Первый трек.
    [SerializeField] private AudioClip loopTrack;  //Второй трек.
    [SerializeField] private AudioClip endingTrack; //Третий трек (он же ending).

    //АудиоСурс.
    [SerializeField] private AudioSource audioSource;


    private bool isPlaying; //Чтобы начать проверку существующего трека.

    private void Start()
    {
        if (startAt == StartAt.waitTilInvoked) 
        { 
            Debug.Log("Ну, ждём. Что-то да запустится...");
            return; 
        }
        StartCoroutine(FirstPlay());
    }

    //Хотите остановить? bool и останов! 
    public void YesThe2nd ()
    {
        needToStopNOW = true;
    }

    private void Update()
    {
        if (needToStopNOW && isPlaying)
        {
            Debug.Log("мы пытаемся.");
            StartCoroutine(StopNow());
            return;
        }
    }

    //Продолжительный вызов музыки на фоне!
    public IEnumerator FirstPlay()
    {
        Debug.Log("Начал играть...");

        //Визуал проигрывания
        audioSource.clip = track;
        audioSource.Play(); audioSource.Stop();
        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(startDelay - 0.1f); //Перед первым треком
        isPlaying = true;

        switch(loop) //Принимаем во внимание проигрывания
        {
            case Loop.PlayOnce: //Если один раз, то просто играем музыку
                audioSource.clip = track; audioSource.Play();
                yield return new WaitForSeconds(track.length);
                isPlaying = false; //Музыка закончилась...
                break;
            case Loop.UntilStopped: //Играет пока не мы не остановим...
                isPlaying = true;
                StartCoroutine(TryToEndStart());
                //не следим за длиной, останавливает непосредственно другой метод...
                audioSource.clip = track;
                audioSource.PlayOneShot(track);
                yield return new WaitForSeconds(loopDelay - 0.1f);
                StartCoroutine(PlayRepeat());
                break;
            case Loop.UntilPlayedXTimes: //repeat #x
                StartCoroutine(PlayRepeat());
                break;
        }
    }

    public IEnumerator PlayRepeat()
    {
        if(loop == Loop.UntilPlayedXTimes) //Игра до определённого количества раз!
        {
            Debug.Log("Ну да, ну да...");
            for(int i = 0; i < playedXTimes; i++) //Играем столько раз, сколько указал... X times
            {
                if (!isStopping)
                {
                    if (loopIs == LoopIs.TheSameTrack) //Одинаковый трек
                    { 
                        //Начало трека
                        audioSource.clip = track;
                        yield return new WaitForSeconds(0.1f);
                        StartCoroutine(TryToEnd());
                        
                        audioSource.PlayOneShot(track);
                        yield return new WaitForSeconds(loopDelay - 0.1f); //Задержка в плей.
                    } else //Разный трек
                    {
                        //Начало трека
                        audioSource.clip = loopTrack;
                        yield return new WaitForSeconds(0.1f);
                        StartCoroutine(TryToEnd());
                        
                        audioSource.PlayOneShot(loopTrack);
                        yield return new WaitForSeconds(loopDelay2 - 0.1f);
                    }
                }
            } //Закончили количество...

            if(playAfterXTimes && isPlaying)
            {
                isStopping = true;
            }
        }
        if (loop == Loop.UntilStopped)
        {
            while (!isStopping)
            {
                if (loopIs == LoopIs.TheSameTrack) //Одинаковый трек
                {
                    //Начало трека
                    audioSource.clip = track;
                    yield return new WaitForSeconds(0.1f);
                    StartCoroutine(TryToEnd());
                    isPlaying = true;

                    audioSource.PlayOneShot(track);
                    yield return new WaitForSeconds(loopDelay - 0.1f); //Задержка в плей.
                } else //Разный трек
                {
                    //Начало трека
                    audioSource.clip = loopTrack;
                    yield return new WaitForSeconds(0.1f);
                    StartCoroutine(TryToEnd());
                    isPlaying = true;

                    audioSource.PlayOneShot(loopTrack);
                    yield return new WaitForSeconds(loopDelay2 - 0.1f);
                }
            }
        }
    }

    public void Ending()
    {
        Debug.Log("Спектакль окончен!");
        audioSource.PlayOneShot(endingTrack);
        isPlaying = false; isStopping = true;
    }

    //Продолжительный вызов остановки!
    public IEnumerator TryToEnd()
    {
        Debug.Log("Пытаюсь закончить loop...");
        yield return new WaitForSeconds(endingDelay - 0.05f); //Засекаем время передать до окончания.
        if (isStopping && isPlaying) //Если, мы хотим остановить, а музыка проигрывается - останавливаем!
        {
            Ending();
        }
    }

    public IEnumerator TryToEndStart()
    {
        Debug.Log("Пытаюсь закончить начало...");
        yield return new WaitForSeconds(startEndingDelay - 0.05f); //Засекаем время передать до окончания.
        if (isStopping && isPlaying) //Если, мы хотим остановить, а музыка проигрывается - останавливаем!
        {
            Ending();
        }
    }

    public IEnumerator StopNow() //Мгновенная остановка
    {
        if (isPlaying)
        {
            isPlaying = false;
            Debug.Log("Немедленная остановка запущена!");
            isStopping = true;
            StartCoroutine(FadeOutAndEnd());
            yield return new WaitForSeconds(0.1f);
        }
    }

    private IEnumerator FadeOutAndEnd()
    {
        isPlaying = false;
        isStopping = true;
        AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
        newAudioSource.clip = endingTrack;

        float fadeOutDuration = 0.5f; 
        float initialVolume = audioSource.volume;

        newAudioSource.volume = initialVolume;
        newAudioSource.Play();

        for (float t = 0; t < fadeOutDuration; t += Time.deltaTime)
        {
            float progress = t / fadeOutDuration;
            audioSource.volume = Mathf.Lerp(initialVolume, 0f, progress);
            yield return null;
        }

        newAudioSource.volume = initialVolume;
        yield return new WaitForSeconds(endingTrack.length); 
        Destroy(newAudioSource);
        audioSource.volume = -1;
    }
}
